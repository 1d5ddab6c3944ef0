// Stand-in for UnityEngine.UI selectables (Selectable, Button, InputField): state and the click event;
// the player's `click` command invokes Button.onClick.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		string st_Text = string.Empty;

		public string text
		{
			get { return st_Text; }
			set { st_Text = value ?? string.Empty; }
		}
	}
}
