// Stand-in for the engine: the host's pointer input.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class StandInHost
	{
		// A tap on the object: it becomes the selected object, then gets pointer down, then its button's click.
		public static void Click(GameObject p_target)
		{
			if (EventSystem.current == null)
			{
				GameObject system = new GameObject("EventSystem");
				Object.DontDestroyOnLoad(system);
				EventSystem.current = system.AddComponent<EventSystem>();
			}
			EventSystem.current.currentSelectedGameObject = p_target;

			PointerEventData data = new PointerEventData();
			foreach (IPointerDownHandler handler in p_target.GetComponentsInChildren<IPointerDownHandler>())
			{
				if (((Component)handler).gameObject == p_target)
					handler.OnPointerDown(data);
			}

			Button button = p_target.GetComponent<Button>();
			if (button != null)
				button.onClick.Invoke();
		}
	}
}
