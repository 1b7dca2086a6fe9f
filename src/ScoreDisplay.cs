/*
 * Shows GameController.Rank in a Text and plays an "Update" animator state when the rank changes.
 * It refreshes on a RankUpdateEvent from NotificationSystem. When m_autoUpdate is set, it also
 * polls the rank every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
    public Animator m_animator;
    public Text m_text;
    public bool m_autoUpdate;

    private int _previousRank;
    
    private void Start()
    {
        NotificationSystem.Subscribe(this);
        m_text.text = GameController.Rank.ToString();
    }

    private void Update()
    {
        if (m_autoUpdate)
        {
            // _previousRank starts at 0, so a nonzero rank triggers an update on the first frame.
            if (_previousRank != GameController.Rank)
            {
                _previousRank = GameController.Rank;
                UpdateDisplay();
            }
        }
    }

    public void HandleEvent(RankUpdateEvent p_event)
    {
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        if (m_animator != null)
        {
            // A zero-length crossfade jumps straight into the state and restarts it.
            m_animator.CrossFade("Update", 0); 
        }

        m_text.text = GameController.Rank.ToString();
    }
}
