/*
 * Snaps a scroll view so that the item nearest its centre lines up with a centre marker. Every
 * frame, CheckSelectItem picks the nearest active item along the scroll axis and reports a change
 * through the virtual ChangeSelectItem. When a drag ends, or the left and right buttons step
 * selectIndex, ScrollAlign eases contentsParent by the gap between the marker and the chosen item.
 * Subclasses supply items through GetSelectItem and set totalItemCount; starting a drag stops any
 * running alignment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollViewBase : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	protected enum scrollDir
	{
		horizontal = 0,
		vertical = 1,
	}

	[SerializeField]
	protected GameObject contentsParent;
	[SerializeField]
	protected GameObject contentsCenter;
	[SerializeField]
	protected GameObject item;

	/// <summary>
	/// Upper bound on the indexes CheckSelectItem passes to GetSelectItem; with the default of 0,
	/// no item is ever picked.
	/// </summary>
	protected int totalItemCount = 0;

	protected GameObject selectItem = null;

	private bool drag = false;
	private Vector3 moveCenter;
	protected int selectIndex = -1;

	private Coroutine moveCenterCo = null;

	private bool moving = false;

	private scrollDir scrollType;
	/// <summary>
	/// The horizontal flag wins when the ScrollRect allows both axes; if neither is set, scrollType
	/// keeps its default, horizontal.
	/// </summary>
	protected void Start()
	{
		if (GetComponent<ScrollRect>().horizontal)
		{
			scrollType = scrollDir.horizontal;
		}
		else if (GetComponent<ScrollRect>().vertical)
		{
			scrollType = scrollDir.vertical;
		}
	}

	protected void Update()
	{
		CheckSelectItem();
	}

	public void OnEnable()
	{
		// Clearing selectItem makes the next CheckSelectItem pass report the current nearest item
		// as a change.
		moveCenter = contentsParent.transform.localPosition;
		selectItem = null;
	}

	public void OnBeginDrag(PointerEventData data)
	{
		drag = true;
		moving = false;

		if (moveCenterCo != null)
		{
			StopCoroutine(moveCenterCo);
		}
	}

	public void OnEndDrag(PointerEventData data)
	{
		drag = false;

		if (selectItem != null)
		{
			float move = 0f;
			if (scrollType == scrollDir.horizontal)
			{
				move = contentsCenter.transform.position.x - selectItem.transform.position.x;
			}
			else if (scrollType == scrollDir.vertical)
			{
				move = contentsCenter.transform.position.y - selectItem.transform.position.y;
			}

			// Gaps of 0.1 world units or less count as already aligned, so no coroutine starts.
			if (Mathf.Abs(move) > 0.1f)
			{
				if (moveCenterCo != null)
				{
					StopCoroutine(moveCenterCo);
				}

				moveCenterCo = StartCoroutine(ScrollAlign(move));
			}
		}
	}

	/// <summary>
	/// Moves contentsParent 10% of the remaining distance to the target on each step, about 60
	/// steps a second. For a gap of 10 units the remainder shrinks 10, 9, 8.1 and so on, dropping
	/// under 0.1 after about 44 steps. Otherwise the loop ends once its fixed step counter passes
	/// one second, roughly 60 steps.
	/// </summary>
	IEnumerator ScrollAlign(float move)
	{
		Vector3 pos = contentsParent.transform.position;

		float targetValue = 0f;
		if (scrollType == scrollDir.horizontal)
		{
			targetValue = pos.x + move;
		}
		else if (scrollType == scrollDir.vertical)
		{
			targetValue = pos.y + move;
		}

		float time = 0f;

		moving = true;

		while (true)
		{
			// While no item is selected, the content is not moved, but steps still count toward
			// the one-second limit.
			if (selectItem != null)
			{
				if (scrollType == scrollDir.horizontal)
				{
					pos.x = Mathf.Lerp(contentsParent.transform.position.x, targetValue, 0.1f);

					if (Mathf.Abs(contentsParent.transform.position.x - targetValue) < 0.1f)
						yield break;
				}
				else if (scrollType == scrollDir.vertical)
				{
					pos.y = Mathf.Lerp(contentsParent.transform.position.y, targetValue, 0.1f);

					if (Mathf.Abs(contentsParent.transform.position.y - targetValue) < 0.1f)
						yield break;
				}

				contentsParent.transform.position = pos;
			}

			time += 0.016666f;

			if (time > 1f)
			{
				break;
			}

			yield return new WaitForSeconds(0.016666f);
		}

		moving = false;
	}

	protected virtual GameObject GetSelectItem(int index)
	{
		return null;
	}

	protected virtual void ChangeSelectItem(int index)
	{

	}


	public void CheckSelectItem()
	{
		float center = 0;

		if (scrollType == scrollDir.horizontal)
		{
			center = gameObject.transform.position.x;
		}
		else if (scrollType == scrollDir.vertical)
		{
			center = gameObject.transform.position.y;
		}


		// Items more than 100 world units from the centre are ignored; when no item is closer than
		// that, the selection is left as it is.
		float minValue = 100f;
		int minIndex = -1;

		for (int i = 0; i < totalItemCount; i++)
		{
			var candidate = GetSelectItem(i);

			if (candidate == null)
				continue;
			if (!candidate.activeSelf)
				continue;

			float offset = 0f;

			if (scrollType == scrollDir.horizontal)
			{
				offset = Mathf.Abs(center - candidate.transform.position.x);
			}
			else if (scrollType == scrollDir.vertical)
			{
				offset = Mathf.Abs(center - candidate.transform.position.y);
			}

			if (offset < minValue)
			{
				minIndex = i;
				minValue = offset;
			}
		}

		if (minIndex < 0)
			return;

		if (GetSelectItem(minIndex) != selectItem)
		{
			ChangeSelectItem(minIndex);
		}
	}
	/// <summary>
	/// Steps only when GetSelectItem returns an item for the new index, so with the base default
	/// nothing moves. The gap is measured on x only.
	/// </summary>
	public void OnSelectLeft()
	{
		GameObject moveItem = GetSelectItem(selectIndex - 1);

		if (moveItem != null)
		{
			selectIndex--;

			float move = contentsCenter.transform.position.x - moveItem.transform.position.x;

			if (Mathf.Abs(move) > 0.1f)
			{
				if (moveCenterCo != null)
				{
					StopCoroutine(moveCenterCo);
				}

				moveCenterCo = StartCoroutine(ScrollAlign(move));
			}
		}
	}

	public void OnSelectRight()
	{
		GameObject moveItem = GetSelectItem(selectIndex + 1);

		if (moveItem != null)
		{
			selectIndex++;

			float move = contentsCenter.transform.position.x - moveItem.transform.position.x;

			if (Mathf.Abs(move) > 0.1f)
			{
				if (moveCenterCo != null)
				{
					StopCoroutine(moveCenterCo);
				}
				moveCenterCo = StartCoroutine(ScrollAlign(move));
			}
		}
	}

	public void OnSelectUpper()
	{

	}

	public void OnSelectLower()
	{

	}
}
