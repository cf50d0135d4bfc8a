/*
 * Tracks in the public Pressed flag whether a pointer is held over the control, so other code can
 * poll it each frame. OnPress fires only on pointer down; entering sets Pressed, and leaving or
 * releasing clears it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButtonEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	[HideInInspector]
	public bool Pressed = false;

	public Action OnPress;

	public void OnPointerDown(PointerEventData eventData)
	{
		Pressed = true;
		if (OnPress != null)
			OnPress();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		Pressed = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Pressed = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Pressed = false;
	}

	public void Update()
	{
	}
}
