// Stand-in for Unity's UnityEngine.UI ScrollRect, AspectRatioFitter and ILayoutController: plain data holders.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutController
	{
	}

	public class ScrollRect : UIBehaviour
	{
		public bool horizontal { get; set; } = true;

		public bool vertical { get; set; } = true;

		// 1 is the top, 0 the bottom.
		public float verticalNormalizedPosition { get; set; } = 1f;
	}

	public class AspectRatioFitter : UIBehaviour, ILayoutController
	{
	}
}
