/*
 * Invokes the configured UnityEvent whenever a collider on a Blob's object or its descendants
 * enters this trigger.
 */
using UnityEngine;

public class DetectionArea : MonoBehaviour {

    public UnityEngine.Events.UnityEvent m_event;

    private void OnTriggerEnter2D(Collider2D p_collider) {
        if (m_event != null) {
            Blob blob = p_collider.gameObject.GetComponentInParent<Blob>();

            if (blob != null) {
                m_event.Invoke();
            }
        }
	}
}
