/*
 * Draws a slingshot aim line and a predicted flight arc while the player drags and is hanging. It
 * listens to the drag events of the input component on the same object. It reads hang state, sling
 * speed and the stored gravity from the mouse controller. The line joins the drag handle to the
 * body and then samples a parabola, and it is hidden when the drag ends.
 */
using UnityEngine;

[RequireComponent(typeof(MouseInputBehaviour))]
public class MouseInputRenderBehaviour : MonoBehaviour {
	public int maxLines;
	public float lineWidth;

	private Camera camera;
	private MouseController mouseController;
	private Rigidbody2D rigidbody2D;

	public LineRenderer lineRenderer;

	private void Start()
	{
		camera = Camera.main;
		mouseController = gameObject.GetComponent<MouseController>();
		rigidbody2D = gameObject.GetComponent<Rigidbody2D>();

		MouseInputBehaviour mouseInputBehaviour = gameObject.GetComponent<MouseInputBehaviour>();
		mouseInputBehaviour.onDragHandler += OnDrag;
		mouseInputBehaviour.onDragFinishHandler += OnDragFinish;

		lineRenderer.startWidth = lineWidth;
		lineRenderer.endWidth = lineWidth;

		lineRenderer.enabled = false;
		// A high sorting order draws the line above other sprites.
		lineRenderer.sortingOrder = 10000;
	}

	private void OnDestroy()
	{
		MouseInputBehaviour mouseInputBehaviour = gameObject.GetComponent<MouseInputBehaviour>();
		mouseInputBehaviour.onDragHandler -= OnDrag;
		mouseInputBehaviour.onDragFinishHandler -= OnDragFinish;
	}

	private void OnDrag(Vector2 delta)
	{
		if (mouseController.IsHanging)
		{
			lineRenderer.enabled = true;
			// Point 0 is the drag handle and point 1 is the body. The loop fills the arc from
			// index 2 up to maxLines minus 1.
			lineRenderer.positionCount = maxLines;
			lineRenderer.SetPosition(0, new Vector3(gameObject.transform.position.x + delta.x, gameObject.transform.position.y + delta.y, gameObject.transform.position.z));

			lineRenderer.SetPosition(1, new Vector3(this.gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z));

			// Matches the launch in MouseController, where an impulse of minus delta times
			// slingSpeed, divided by mass, gives the speed change. For example, delta (-2, -1)
			// with slingSpeed 1 and mass 1 gives (2, 1).
			float vx = -delta.x * mouseController.slingSpeed / rigidbody2D.mass;
			float vy = -delta.y * mouseController.slingSpeed / rigidbody2D.mass;

			for (int i = 2; i < maxLines; i++)
			{
				// Samples are 1/20 s apart and start at t = 0.1. With maxLines 10, t runs from 0.1
				// to 0.45.
				float t = i / 20.0f;
				float newX = gameObject.transform.position.x + vx * t;
				// y = y0 + vy·t + ½·g·t², with g from Physics2D.gravity times the stored gravity
				// scale.
				float newY = gameObject.transform.position.y + vy * t + 0.5f * Physics2D.gravity.y * mouseController.GravityScale * t * t;
                lineRenderer.enabled = true;
                lineRenderer.SetPosition(i, new Vector3(newX, newY, gameObject.transform.position.z));

			}
		}
	}

	private void OnDragFinish(Vector2 delta)
	{
		// Not really necessary
		lineRenderer.enabled = false;
	}
}
