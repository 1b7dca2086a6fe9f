using UnityEngine;

public class FinishEvent
{
    public Blob m_blob;
    public FinishEvent(Blob p_blob)
    {
        m_blob = p_blob;
    }
}

public class Finish : MonoBehaviour
{
    public Animation m_animation;
    /// <summary>
    /// Every blob, player or opponent, is marked finished and published. Only the player triggers
    /// the animation and sound.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The parent lookup lets a collider on a child object still resolve to its blob, which
        // finishes once.
        Blob l_blob = other.gameObject.GetComponentInParent<Blob>();
        if (l_blob != null && !l_blob.m_raceFinish)
        {
            if (l_blob.m_player)
            {
                m_animation.Play();
                AudioSystem.PlaySFX("Finish", l_blob.m_audioSource, false);
            }

            l_blob.m_raceFinish = true;

            NotificationSystem.Publish(new FinishEvent(l_blob));
        }
    }
}
