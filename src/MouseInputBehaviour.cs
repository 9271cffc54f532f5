/*
 * Turns left mouse button drags into world-space offsets from the press point. While the button is
 * held, onDragHandler gets the current offset every frame after the first one. On release,
 * onDragFinishHandler gets the final offset. Cursor positions are converted through the main
 * camera, which is cached in Awake.
 */
using UnityEngine;

public class MouseInputBehaviour : MonoBehaviour
{
	public delegate void OnDragEvent(Vector2 dragDelta);
	public event OnDragEvent onDragHandler;

	public delegate void OnDragFinishEvent(Vector2 dragDelta);
	public event OnDragFinishEvent onDragFinishHandler;

	private Camera camera;
	private bool isDragging;
	private Vector2 initialCursorPosition;

	private void Awake()
	{
		camera = Camera.main;
		isDragging = false;
	}

	private void Update()
	{
		if (Input.GetMouseButton(0))
		{
			// Mouse is dragging
			if (!isDragging)
			{
				// The first held frame only records the start point, so no drag event fires until
				// the next frame.
				isDragging = true;
				Vector3 cursor = camera.ScreenToWorldPoint(Input.mousePosition);
				initialCursorPosition = new Vector2(cursor.x, cursor.y);
			}

			else
			{
				Vector3 cursor = camera.ScreenToWorldPoint(Input.mousePosition);
				// The delta is the current point minus the start point. A press at (1, 1) with the
				// cursor now at (3, 0) gives (2, -1).
				InvokeDragEvent(new Vector2(cursor.x, cursor.y) - initialCursorPosition);
			}
		}

		else if (Input.GetMouseButtonUp(0))
		{
			// Only attract to patch if we have dragged the player, holding the mouse button without moving doesn't count
			if (isDragging)
			{
				// isDragging is cleared before the event is raised, so the next press starts a new
				// drag.
				Vector3 cursor = camera.ScreenToWorldPoint(Input.mousePosition);
				// Mouse released
				isDragging = false;
				InvokeDragFinishEvent(new Vector2(cursor.x, cursor.y) - initialCursorPosition);
			}
		}
	}

	private void InvokeDragEvent(Vector2 dragDelta)
	{
		if (onDragHandler != null)
		{
			onDragHandler(dragDelta);
		}
	}

	private void InvokeDragFinishEvent(Vector2 dragDelta)
	{
		if (onDragFinishHandler != null)
		{
			onDragFinishHandler(dragDelta);
		}
	}
}
