// Stand-in for Unity's UnityEngine.UI Selectable, Button, Slider and InputField: plain data holders; typed text goes
// through onValidateInput one character at a time, as on a device.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// A tap on the button: runs the onClick listeners when the button is active and enabled.
		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled)
				onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public float value { get; set; }
	}

	public class InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		string fieldText = "";

		public string text
		{
			get { return fieldText; }
			set { fieldText = value ?? ""; }
		}

		public OnValidateInput onValidateInput { get; set; }

		// Stand-in hook for the host: the player clears the field and types `typed` on the keyboard. Each character
		// is offered to onValidateInput (Unity calls it per typed character); '\0' rejects it.
		public void Type(string typed)
		{
			fieldText = "";
			foreach (char c in typed ?? "")
			{
				char added = onValidateInput != null ? onValidateInput(fieldText, fieldText.Length, c) : c;
				if (added != '\0')
					fieldText += added;
			}
		}
	}
}
