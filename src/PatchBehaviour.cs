/*
 * Makes a patch the player can hang from and reports contact through static events to any
 * listener. Entering raises onPatchTriggered, each physics step inside raises onPatchHandler, and
 * leaving raises onPatchExitHandler and resets the timer. While the player inside is hanging, the
 * timer fades the sprite. When the timer reaches lifespan, the patch raises onPatchGgHandler and
 * deactivates itself.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PatchBehaviour : MonoBehaviour
{
	public float lifespan;
	/// <summary>
	/// Seconds the player has spent hanging inside this patch since last entering it.
	/// </summary>
	private float elapsed;

	public static event OnPatchEvent onPatchHandler;
	public static event OnPatchExitEvent onPatchExitHandler;
	public static event OnPatchTrigger onPatchTriggered;
	public static event OnPatchGgEvent onPatchGgHandler;

	private void Awake()
	{
		elapsed = 0;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Only objects tagged Player raise events.
		if (collision.gameObject.tag != "Player")
			return;

		if (onPatchTriggered != null)
		{
			onPatchTriggered(gameObject);
		}
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		if (collision.gameObject.tag != "Player")
			return;

		if (onPatchHandler != null)
		{
			onPatchHandler(gameObject);
		}

		MouseController mouseController = collision.gameObject.GetComponent<MouseController>();
		if (mouseController != null)
		{
			if (mouseController.IsHanging)
			{
				elapsed = elapsed + Time.deltaTime;
				// Alpha falls linearly from 1.1 at the start to 0.1 at the end. With lifespan 4
				// and elapsed 2, alpha is 1 - (0.5 - 0.1) = 0.6.
				if (elapsed < lifespan)
				{
					SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
					spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1 - ((elapsed / lifespan) - 0.1f));

				}
				if (elapsed >= lifespan)
				{
					// END OF LIFTESPAN
					if (onPatchGgHandler != null)
					{
						onPatchGgHandler(gameObject);
					}
					// Deactivating the patch stops any further trigger callbacks from it.
					gameObject.SetActive(false);
				}
			}
			else
			{
				SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 255);
			}
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.tag != "Player")
			return;
		if (onPatchExitHandler != null)
		{
			onPatchExitHandler();
		}

		elapsed = 0;
	}

	/// <summary>
	/// Sets three of the static events back to no subscribers. onPatchGgHandler keeps its
	/// subscribers.
	/// </summary>
	public static void Cleanup()
	{
		onPatchHandler = null;
		onPatchExitHandler = null;
		onPatchTriggered = null;
	}
}
