using UnityEngine;

/// <summary>
/// Drives an opponent: jumps walls and drops seen by its rays, and lets AIPower spend its power.
/// </summary>
public class AI : MonoBehaviour
{
    public float m_lineOfSight = 3;

    Raycast _raycast;
    Move _move;
    AIPower _power;
    Blob _blob;

    void Awake()
    {
        _blob = GetComponent<Blob>();
        _raycast = GetComponent<Raycast>();
        _move = GetComponent<Move>();
        _power = GetComponent<AIPower>();
        _raycast.Initialize(m_lineOfSight);
    }

    public void SetSkin(SkinSetting p_setting)
    {
        // AIPower holds a single power, so the racer gets one of its skin's three at random.
        int index = Random.Range(0, 3);
        _power.SetPower(index == 0 ? p_setting.m_powerA : index == 1 ? p_setting.m_powerB : p_setting.m_powerC);
    }

    void Update()
    {
        // A racer past the finish line rests against the end wall, as the player does.
        if (GameController.IsStarted && !_blob.m_raceFinish)
        {
            _raycast.UpdateRays(m_lineOfSight);

            // A hit straight ahead is a wall; no hit down ahead means the ground falls away.
            if (_move.IsGrounded && (_raycast.GetDistance(Raycast.Direction.Right) > 0 || _raycast.GetDistance(Raycast.Direction.DownRight) == 0))
            {
                _move.Jump();
            }

            _power.Evaluate();
        }
    }
}
