/*
 * Subscribes in Awake and turns off the assigned component when a StartGameEvent arrives.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour {

    public Behaviour m_component;

	void Awake () {
        NotificationSystem.Subscribe(this);
    }

    public void HandleEvent(StartGameEvent p_event)
    {
        m_component.enabled = false;
    }
}
