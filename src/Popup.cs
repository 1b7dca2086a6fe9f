/*
 * Opens and closes popups: Display publishes a display event, counts blurred popups and starts the
 * blur before instantiating; ClosePopup publishes a hide event, decrements the count, stops the
 * blur at zero and destroys the object.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
	public GameObject m_popup;
	public bool m_blur = true;
	public static int count = 0;

	private bool _destroyed;

	public void DisplayPopup()
	{
		Display(m_popup, m_blur);

		GameObject[] l_objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for (var i = 0; i < l_objects.Length; i++)
		{
			Debug.LogError("DisplayPopup        " + l_objects[i].name);
		}
		// Find sees active objects only: the button may be hidden already, or absent.
		GameObject l_privacy = GameObject.Find("Button_DataPrivacy");
		if (l_privacy != null)
		{
			l_privacy.SetActive(false);
		}
	}

	public static GameObject Display(GameObject p_popup, bool p_blur = true)
	{
		NotificationSystem.Publish(new PopupDisplayEvent());

		if (p_blur)
		{
			count++;
			BlurSystem.BlurScreen(BlurMode.Normal);
		}

		return GameObject.Instantiate(p_popup);
	}

	public void Close()
	{
		ClosePopup(transform, m_blur);
	}

	public static void ClosePopup(Transform p_transform, bool p_blurStop = true)
	{
		NotificationSystem.Publish(new PopupHideEvent());

		if (p_blurStop)
		{
			// Only blurred popups change count, so a close must pass the same blur flag its
			// display used; two blurred popups keep the blur until the second closes.
			count--;
			if (count == 0)
			{
				BlurSystem.BlurStop();
			}
		}

		Destroy(p_transform.gameObject);
	}
}
