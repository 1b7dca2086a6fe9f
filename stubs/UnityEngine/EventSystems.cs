// Stand-in for the engine's event system: the host's clicks (StandInHost.Click) are the only pointer input.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public class PointerEventData
	{
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		private static EventSystem _current;

		public static EventSystem current
		{
			get { return _current; }
			internal set { _current = value; }
		}

		public GameObject currentSelectedGameObject { get; internal set; }

		private void OnEnable()
		{
			_current = this;
		}
	}
}
