// Stand-in for Unity's UnityEngine.UI ScrollRect, AspectRatioFitter and ILayoutController: plain data holders.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutController
	{
	}

	public class ScrollRect : UIBehaviour
	{
		bool scrollHorizontal = true;
		bool scrollVertical = true;
		float verticalPosition = 1f;

		public bool horizontal
		{
			get { return scrollHorizontal; }
			set { scrollHorizontal = value; }
		}

		public bool vertical
		{
			get { return scrollVertical; }
			set { scrollVertical = value; }
		}

		// 1 is the top, 0 the bottom.
		public float verticalNormalizedPosition
		{
			get { return verticalPosition; }
			set { verticalPosition = value; }
		}
	}

	public class AspectRatioFitter : UIBehaviour, ILayoutController
	{
	}
}
