/*
 * Turns pointer presses and drags into a joystick reading that is limited to a circle. A press
 * moves the background to the touch and runs the drag step at once. The drag step places the knob
 * and stores an offset scaled to at most length 1, which Update copies into Horizontal and
 * Vertical each frame. Release puts both images back and passes the final knob offset to the
 * registered callback. Every handler does nothing until SetEnablePad(true) is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(AspectRatioFitter))]
public class MobileInputController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public RectTransform Background;
	public RectTransform Knob;
	[Header("Input Values")]
	public float Horizontal;
	public float Vertical;
	private Vector4 boundary;

	private Vector3 startBackgroundPosition;
	private Vector2 PointPosition;
	private Vector2 InitPos;
	private Vector2 controllerSize;

	public void Start ()
	{
		InitPos = Background.position;
		// The knob radius is half the background size times the UI manager's scale times 0.8. For
		// example, width 200 at scale 1 gives 80.
		controllerSize.x = Background.rect.size.x * 0.5f * 
			MonoBehaviourSingleton<UIManager>.instance.gameObject.GetComponent<RectTransform> ().localScale.x * 0.8f;
		controllerSize.y = Background.rect.size.y * 0.5f * 
			MonoBehaviourSingleton<UIManager>.instance.gameObject.GetComponent<RectTransform> ().localScale.y * 0.8f;
		Debug.Log ("Controller Size " + controllerSize);
		var rectTransform = GetComponent<RectTransform> ();
		var rect = GetComponent<RectTransform> ().rect;
		boundary.x = rectTransform.position.x - rect.width * 0.5f * 
			MonoBehaviourSingleton<UIManager>.instance.gameObject.GetComponent<RectTransform> ().localScale.x;
		boundary.y = rectTransform.position.x + rect.width * 0.5f * 
			MonoBehaviourSingleton<UIManager>.instance.gameObject.GetComponent<RectTransform> ().localScale.x;
		boundary.w = rectTransform.position.y - rect.height * 0.5f * 
			MonoBehaviourSingleton<UIManager>.instance.gameObject.GetComponent<RectTransform> ().localScale.x;
		boundary.z = rectTransform.position.y + rect.height * 0.5f * 
			MonoBehaviourSingleton<UIManager>.instance.gameObject.GetComponent<RectTransform> ().localScale.x;
	}

	public void SetEnablePad(bool enable)
	{
		useJoypad = enable;
		if (enable)
		{
			this.Background.gameObject.SetActive (true);
			this.Knob.gameObject.SetActive (true);
		}
		else
		{
			this.Background.gameObject.SetActive (false);
			this.Knob.gameObject.SetActive (false);
		}
	}

	private bool useJoypad = false;

	private Action<Vector2> finishDrag = null;
	public void SetFinishDragEvent(Action<Vector2> finish)
	{
		finishDrag = finish;
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
	}

	public void OnDrag (PointerEventData eventData)
	{
		if (!useJoypad)
		{
			return;
		}
		var nowPos = MonoBehaviourSingleton<UIManager>.instance.GetScreenToWorldPosition(eventData.position);
		Vector3 dragDelta = nowPos - startBackgroundPosition;
		dragDelta.z = 0;
		var dragOverFrame = dragDelta;
		// Keeps the knob inside the circle. With radius 80, a drag of (120,0) puts the knob at
		// (80,0).
		if (dragOverFrame.magnitude > controllerSize.x)
		{
			dragOverFrame = dragOverFrame.normalized * controllerSize.x;
		}
		Knob.position = Background.position + dragOverFrame;
		// Divides each axis by its own radius and limits the result to length 1. In the example,
		// (80,0) becomes (1,0).
		PointPosition = dragOverFrame / controllerSize;
		PointPosition = PointPosition.magnitude > 1 ?
		PointPosition.normalized : PointPosition;
		// dragOver holds the part of the drag past the rim, (40,0) in the example. It is zero
		// while the finger stays inside the circle.
		if(dragDelta.magnitude > controllerSize.x)
		{
			dragOver = dragDelta - dragOverFrame;
		}
		else
		{
			dragOver.x = dragOver.y = 0;
		}
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (!useJoypad)
		{
			return;
		}
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (!useJoypad)
		{
			return;
		}
		var worldPos = MonoBehaviourSingleton<UIManager>.instance.GetScreenToWorldPosition(eventData.position);
		worldPos.z = Background.position.z;
		Background.position = worldPos;
		// Drag offsets are measured from this point. The OnDrag call then centres the knob under
		// the finger.
		startBackgroundPosition = Background.position;
		OnDrag (eventData);
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		if (!useJoypad)
		{
			return;
		}
		OnEndDrag (eventData);
       
		// Dividing by the x radius makes a knob on the rim give length 1. This is computed before
		// the reset moves the knob.
		Vector2 releaseOffset = (Knob.position - startBackgroundPosition) / controllerSize.x;
		Background.position = InitPos;
		Knob.position = Background.position;

		dragOver.x = dragOver.y = 0;

		PointPosition.x = PointPosition.y = 0;
		if(finishDrag!=null)
		{
			finishDrag (releaseOffset);
		}
	}

	Vector3 dragOver;
	Vector3 moveOver;

	public bool dragAdjust = false;

	private void Update ()
	{
		Horizontal = PointPosition.x;
		Vertical = PointPosition.y;
		if(dragAdjust)
		{
			// While dragAdjust is on, the pad slides by dragOver every frame until a drag back
			// inside the circle or a release clears it.
			Background.position += dragOver;
			startBackgroundPosition = Background.position;
		}
	}

	public Vector3 Coordinate ()
	{
		// Scales the reading back up to 1.5 times the radius on each axis.
		return PointPosition * (controllerSize * 1.5f);
	}

	public Vector3 CoordinateNormal ()
	{
		return PointPosition.normalized * (controllerSize * 1.5f);
	}

	public void Stop ()
	{
		// Does the same reset as a release, but without calling the callback.
		Background.position = InitPos;
		Knob.position = Background.position;
		dragOver.x = dragOver.y = 0;
		PointPosition.x = PointPosition.y = 0;
	}
}
