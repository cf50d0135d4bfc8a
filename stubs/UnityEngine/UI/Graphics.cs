// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic, Image and Text: plain data holders (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;

		public Material material { get; set; }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		float imageFillAmount = 1f;

		public Sprite sprite { get; set; }

		// Unity clamps the fill to 0..1.
		public float fillAmount
		{
			get { return imageFillAmount; }
			set { imageFillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
		}
	}

	public class Text : MaskableGraphic
	{
		string textValue = "";

		public string text
		{
			get { return textValue; }
			set { textValue = value ?? ""; }
		}

		public int fontSize { get; set; } = 14;
	}
}
