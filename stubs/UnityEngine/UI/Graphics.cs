// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic, Image and Text: plain data holders (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color graphicColor = Color.white;
		Material graphicMaterial;

		public Color color
		{
			get { return graphicColor; }
			set { graphicColor = value; }
		}

		public Material material
		{
			get { return graphicMaterial; }
			set { graphicMaterial = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		Sprite imageSprite;
		float imageFillAmount = 1f;

		public Sprite sprite
		{
			get { return imageSprite; }
			set { imageSprite = value; }
		}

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
		int textFontSize = 14;

		public string text
		{
			get { return textValue; }
			set { textValue = value ?? ""; }
		}

		public int fontSize
		{
			get { return textFontSize; }
			set { textFontSize = value; }
		}
	}
}
