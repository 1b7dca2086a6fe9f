/*
 * Hides this object while popups are open; a counter of display versus hide events reactivates it
 * once hides catch up.
 */
using UnityEngine;

public class DisableOnPopup : MonoBehaviour
{

	int _counter = 0;

	private void Awake()
	{
		NotificationSystem.Subscribe(this);
	}

	public void HandleEvent(PopupDisplayEvent p_event)
	{
		_counter++;
		gameObject.SetActive(false);
	}

	public void HandleEvent(PopupHideEvent p_event)
	{
		_counter--;
		gameObject.SetActive(_counter <= 0);
	}
}
