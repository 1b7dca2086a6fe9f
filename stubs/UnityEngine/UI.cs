// Stand-in for the engine's UI: graphics, texts, buttons, sliders and layout groups keep their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private static Material _defaultMaterial;
		private Material _material;

		public Color color { get; set; } = Color.white;

		// Without its own material a graphic uses the shared default one, as in the engine.
		public Material material
		{
			get
			{
				if (_material != null)
					return _material;
				if (_defaultMaterial == null)
					_defaultMaterial = new Material { name = "Default UI Material" };
				return _defaultMaterial;
			}
			set { _material = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Selectable : UIBehaviour
	{
	}

	public class Button : Selectable
	{
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
		{
		}
	}

	public class Slider : Selectable
	{
		public float value { get; set; }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public void CalculateLayoutInputHorizontal()
		{
		}

		public void SetLayoutHorizontal()
		{
		}
	}
}
