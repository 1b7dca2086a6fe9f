/*
 * Decides, each time Evaluate is called, whether an AI-controlled blob should use its single
 * assigned power, and fires it through PowerSystem. SetPower must run after Awake: it picks the
 * power and loads its use count from game data. Each Trigger spends one use and starts a
 * one-second cooldown that Update counts down. Evaluate first checks the cooldown, the remaining
 * uses, that the blob is alive and unfinished, and a roll that gets likelier as the race goes on.
 * It then runs a test for each family of powers, based on nearby danger, other blobs' distances,
 * rank or obstacles ahead. Thunder and MiniThunder also share a static cooldown on PowerSystem
 * across every AI.
 */
using UnityEngine;

public class AIPower : MonoBehaviour
{
    /// <summary>
    /// Seconds until Evaluate may fire again; Trigger sets it to 1.
    /// </summary>
    float _cooldown;
    PowerType _powerType;
    Transform _transform;
    /// <summary>
    /// Uses left; nothing fires once this reaches 0.
    /// </summary>
    int _count;
    Move _move;
    Blob _blob;

    int _layerDanger;
    int _layerObstacle;

    /// <summary>
    /// Reused buffer for the overlap queries, so at most 8 hits are stored per query.
    /// </summary>
    Collider2D[] _colliders;

    //---

    void Awake()
    {
        _colliders = new Collider2D[8];
        _layerDanger = LayerMask.GetMask("Danger");
        // Despite its name, this mask includes Danger as well, so the speed-boost raycast also
        // stops on danger colliders.
        _layerObstacle = LayerMask.GetMask("Danger", "Obstacle", "ObstacleEffect", "Surface", "Plateform");
        _transform = transform;
        _move = _transform.GetComponent<Move>();
        _blob = _transform.GetComponent<Blob>();
    }

    public void SetPower(PowerType p_powerType)
    {
        _powerType = p_powerType;
        // Takes the use count from the first power entry in game data whose type matches.
        _count = Bloop.Game.Data.m_powers.Find(p => p.m_type == _powerType).m_count;
    }

    void Trigger()
    {
        _cooldown = 1;
        _count--;
        PowerSystem.Trigger(_powerType, _move, _blob);
    }

    void Update()
    {
        // The cooldown stops counting once uses run out; Evaluate also requires _count > 0, so
        // this has no effect on firing.
        if (_cooldown > 0 && _count > 0)
        {
            _cooldown -= Time.deltaTime;
        }
    }

    public bool Evaluate()
    {
        // Tells the caller whether a power was used on this call.
        bool triggered = false;
        if (_cooldown <= 0 && _count > 0 && !_blob.Killed && !_blob.m_raceFinish)
        {
            // Fraction of the race covered. At x = 30 with RaceLength 100 the roll below passes
            // about 30% of the time, so AIs use powers more often further along; at x of 0 or
            // below it never passes.
            float ratio = _transform.position.x / GameplayController.RaceLength;
            if (Random.Range(0f, 1f) < ratio)
            {
                if (_powerType == PowerType.ExtraJump || _powerType == PowerType.ExtraJump2 || _powerType == PowerType.ExtraJump3)
                {
                    // The jump is used only when some Danger collider lies within 3 units of a
                    // point 2 units ahead of the blob.
                    if (Physics2D.OverlapCircleNonAlloc(_transform.position + Vector3.right * 2, 3f, _colliders, _layerDanger) > 0)
                    {
                        triggered = true;
                        Trigger();
                    }
                }
                else if (_powerType == PowerType.Fireball || _powerType == PowerType.Fireball2 || _powerType == PowerType.Fireball3 || _powerType == PowerType.Slime || _powerType == PowerType.Slime2 || _powerType == PowerType.Slime3)
                {
                    for (int i = 0; i < GameplayController.Blobs.Count; i++)
                    {
                        Transform t = GameplayController.Blobs[i];
                        // Each other blob is considered only on a 1-in-4 roll per call; the first
                        // one that qualifies fires the power and ends the loop.
                        if (_transform != t && Random.Range(0, 4) == 0)
                        {
                            float dist = Vector3.Distance(_transform.position, t.position);
                            // The target must be 4 to 6 units away and more than 2 units ahead in
                            // x.
                            if (dist > 4 && dist < 6 && t.position.x > _transform.position.x + 2)
                            {
                                triggered = true;
                                Trigger();
                                break;
                            }
                        }
                    }
                }
                else if (_powerType == PowerType.Jelly || _powerType == PowerType.Jelly2 || _powerType == PowerType.Jelly3 || _powerType == PowerType.Poo || _powerType == PowerType.Poo2 || _powerType == PowerType.Poo3 || _powerType == PowerType.Mine || _powerType == PowerType.Mine2 || _powerType == PowerType.Mine3 || _powerType == PowerType.SpiderWeb || _powerType == PowerType.SpiderWeb2 || _powerType == PowerType.SpiderWeb3 || _powerType == PowerType.Bomb || _powerType == PowerType.Bomb2)
                {
                    for (int i = 0; i < GameplayController.Blobs.Count; i++)
                    {
                        Transform t = GameplayController.Blobs[i];
                        // These powers only target blobs strictly ahead in x, each considered on a
                        // 1-in-5 roll, at a distance of 4 to 8 units.
                        if (_transform != t && _transform.position.x < t.position.x && Random.Range(0, 5) == 0)
                        {
                            float dist = Vector3.Distance(_transform.position, t.position);
                            if (dist < 8 && dist > 4)
                            {
                                triggered = true;
                                Trigger();
                                break;
                            }
                        }
                    }
                }
                else if (_powerType == PowerType.LaserRing || _powerType == PowerType.LaserRing2 || _powerType == PowerType.DarkSide)
                {
                    for (int i = 0; i < GameplayController.Blobs.Count; i++)
                    {
                        Transform t = GameplayController.Blobs[i];
                        // Unlike the branch above, a target in any direction qualifies.
                        if (_transform != t && Random.Range(0, 5) == 0)
                        {
                            float dist = Vector3.Distance(_transform.position, t.position);
                            if (dist < 8 && dist > 4)
                            {
                                triggered = true;
                                Trigger();
                                break;
                            }
                        }
                    }
                }
                else if (_powerType == PowerType.Shield || _powerType == PowerType.Shield2)
                {
                    for (int i = 0; i < _colliders.Length; i++)
                    {
                        _colliders[i] = null;
                    }
                    // A shield is raised only if none is active, on a coin flip, and when Danger
                    // lies within 5 units of the blob.
                    if (!_blob.HasShield && Random.Range(0, 2) == 0 && Physics2D.OverlapCircleNonAlloc(_transform.position, 5f, _colliders, _layerDanger) > 0)
                    {
                        triggered = true;
                        Trigger();
                    }
                }
                else if (_powerType == PowerType.SpeedBoost || _powerType == PowerType.SpeedBoost2)
                {
                    // A RaycastHit2D that hits nothing has distance 0, so this runs when nothing
                    // in the mask lies within 8 units to the right (a hit at the ray's origin also
                    // reports 0).
                    if (Physics2D.Raycast(_transform.position, Vector2.right, 8f, _layerObstacle).distance == 0)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            // After a coin flip, the boost fires if the blob is more than 10 units
                            // from the player, above y = 6, or past 90% of the race.
                            if (Vector3.Distance(_transform.position, GameplayController.Player.position) > 10 || (_transform.position.y > 6 || ratio > 0.9f))
                            {
                                triggered = true;
                                Trigger();
                            }
                        }
                    }
                }
                else if (_powerType == PowerType.MiniThunder || _powerType == PowerType.MiniThunder2)
                {
                    // The leader never uses this, and it is blocked while the shared thunder
                    // cooldown is running; firing resets that cooldown to 2.
                    if (GameplayController.GetRank(_transform) != 1 && PowerSystem.m_thunderCooldown <= 0)
                    {
                        // Only used past half the race.
                        bool fire = ratio > 0.5f;
                        if (fire)
                        {
                            if (Random.Range(0, 5) == 0)
                            {
                                PowerSystem.m_thunderCooldown = 2;
                                triggered = true;
                                Trigger();
                            }
                        }
                    }
                }
                else if (_powerType == PowerType.Thunder || _powerType == PowerType.Invincibility || _powerType == PowerType.HotChili || _powerType == PowerType.SuperSaiyan)
                {
                    // Starts true past 90% of the race; the cases below may change it.
                    bool fire = ratio > 0.9f;
                    // The leader fires when the second blob is within 8 units; any other blob
                    // fires when it is more than 16 units from the leader. These checks only ever
                    // switch fire on.
                    if (GameplayController.GetRank(_transform) == 1)
                    {
                        Transform second = GameplayController.GetBlob(2);
                        if (Vector3.Distance(_transform.position, second.position) < 8)
                        {
                            fire = true;
                        }
                    }
                    else
                    {
                        Transform leader = GameplayController.GetBlob(1);
                        if (Vector3.Distance(_transform.position, leader.position) > 16)
                        {
                            fire = true;
                        }
                    }
                    // Thunder also needs the shared cooldown to be clear and claims it for 2
                    // seconds here; otherwise fire is cancelled.
                    if (_powerType == PowerType.Thunder)
                    {
                        if (PowerSystem.m_thunderCooldown <= 0)
                        {
                            PowerSystem.m_thunderCooldown = 2;
                        }
                        else
                        {
                            fire = false;
                        }
                    }
                    if (Random.Range(0, 5) == 0)
                    {
                        if (fire)
                        {
                            triggered = true;
                            Trigger();
                        }
                    }
                }
                else if (_powerType == PowerType.BombLauncher)
                {
                    int count = 0;
                    for (int i = 0; i < GameplayController.Blobs.Count; i++)
                    {
                        Transform t = GameplayController.Blobs[i];
                        // If this blob is itself in Blobs, it counts at distance 0, so count is at
                        // least 1. For example, with two other blobs within 10 units, count is 3
                        // and the 0–4 roll below passes 3 times in 5.
                        float dist = Vector3.Distance(_transform.position, t.position);
                        if (dist < 10)
                        {
                            count++;
                        }
                    }
                    if (Random.Range(0, 5) < count)
                    {
                        triggered = true;
                        Trigger();
                    }
                }
            }
        }
        return triggered;
    }
}
