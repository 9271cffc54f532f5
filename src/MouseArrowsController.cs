/*
 * Shows arrows that point from this object toward each active hole listed by the game controller.
 * Start builds a fixed pool of maxHoles hidden sprite objects from one texture. Each frame, Update
 * places arrow i on a circle around this object, aims it at hole i, copies that hole's colour and
 * hides the unused pool slots. An arrow is fully transparent while its hole's sprite is on screen.
 */
using UnityEngine;

public class MouseArrowsController : MonoBehaviour
{
	public GameController gameController;
	public ColourManager colourManager;
	public int maxHoles;
	public Texture2D arrowTexture;

	/// <summary>
	/// Distance in world units from this object's position at which each arrow sits.
	/// </summary>
	private const float radius = 5.0f;

	private GameObject[] arrowObjects;
	private SpriteRenderer[] arrowSpriteRenderers;

	private void Start()
	{
		arrowObjects = new GameObject[maxHoles];
		arrowSpriteRenderers = new SpriteRenderer[maxHoles];

		for (int i = 0; i < arrowObjects.Length; i++)
		{
			arrowObjects[i] = new GameObject("Arrow " + i);
			arrowObjects[i].transform.parent = transform;
			arrowObjects[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

			arrowSpriteRenderers[i] = arrowObjects[i].AddComponent<SpriteRenderer>();
			arrowSpriteRenderers[i].sprite = Sprite.Create(arrowTexture, new Rect(0, 0, arrowTexture.width, arrowTexture.height), new Vector2(0.5f, 0.5f));

			arrowObjects[i].SetActive(false);
		}
	}

	private void Update()
	{
		for (int i = 0; i < gameController.activeHoles.Count; i++)
		{
			Vector3 delta = gameController.activeHoles[i].transform.position - transform.position;
			// Flattening z before normalizing keeps the arrow on the 2D plane. For example, a hole
			// 3 right and 4 up gives direction (0.6, 0.8), so the arrow sits at offset (3, 4).
			delta.z = 0;
			delta.Normalize();

			arrowObjects[i].transform.position = transform.position + (delta * radius);

			// Atan2 returns radians
			float rotationZ = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
			arrowObjects[i].transform.rotation = Quaternion.Euler(0, 0, rotationZ);

			arrowSpriteRenderers[i].color = gameController.activeHoles[i].GetComponent<SpriteRenderer>().color;
			// isVisible is true when any camera renders the hole's sprite, so an arrow only shows
			// while its hole is off screen. Alpha 0 hides the arrow without deactivating it.
			if (gameController.activeHoles[i].GetComponent<SpriteRenderer>().isVisible)
			{
				arrowSpriteRenderers[i].color = new Color(arrowSpriteRenderers[i].color.r, arrowSpriteRenderers[i].color.g, arrowSpriteRenderers[i].color.b, 0f);
			}
			else
			{
				arrowSpriteRenderers[i].color = new Color(arrowSpriteRenderers[i].color.r, arrowSpriteRenderers[i].color.g, arrowSpriteRenderers[i].color.b, 255f);

			}            
            arrowObjects[i].SetActive(true);
		}

		// Pool slots beyond the current hole count are switched off, so arrows for holes that have
		// left the list disappear.
		for (int i = gameController.activeHoles.Count; i < maxHoles; i++)
		{
			arrowObjects[i].SetActive(false);
		}
	}
}
