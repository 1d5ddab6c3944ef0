// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image): they hold the values
// the game sets; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform ?? GetComponent<RectTransform>(); }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string st_Text = string.Empty;

		// Unity keeps an empty string for null.
		public string text
		{
			get { return st_Text; }
			set { st_Text = value ?? string.Empty; }
		}
		public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		float fl_FillAmount = 1f;

		public float fillAmount
		{
			get { return fl_FillAmount; }
			set { fl_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}
	}
}
