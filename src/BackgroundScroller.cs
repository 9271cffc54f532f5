/*
 * Keeps a textured quad centred on a followed rigidbody and stretched over the visible screen
 * area, and scrolls its texture offset by the body's velocity so the backdrop seems to slide past.
 * Each frame Update resizes the quad unless the game is paused, adds to the offset in uv, then
 * writes uv and tiling to the material. The zoom-based tiling routine works on the same uv and
 * tiling fields and on the camera size saved in Start.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    public Rigidbody2D target;
    public Camera targetCam;

    public Vector2 uv = Vector2.zero;

    public Vector2 tiling = Vector2.one;

    Renderer _renderer;

    float initProjectionSize;

    Vector2 scaleFactor = Vector2.one;
    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<Renderer>();

        initProjectionSize = targetCam.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        if (!UIController._isPaused)
            ScaleByCameraBounds();

        scaleFactor.x = _renderer.bounds.size.x;
        scaleFactor.y = _renderer.bounds.size.y;

        if(_renderer && target != null)
        {
            Vector2 offset = target.velocity;
            // Dividing by the quad's world size turns the offset into texture repeats: moving 10
            // units/s across a 20-unit-wide quad advances uv.x by 0.5 per second.
            offset /= scaleFactor;
            uv += offset * Time.deltaTime;

            transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
        }

        _renderer.material.mainTextureOffset = uv;
        _renderer.material.mainTextureScale = tiling;


    }

    /// <summary>
    /// Sets the scale to the world-space width and height between the screen's corners, so a
    /// one-unit mesh spans the view.
    /// </summary>
    void ScaleByCameraBounds()
    {
        float cameraZPosition = transform.position.z;
        Vector3 bottomLeft = new Vector3(0, 0, cameraZPosition);
        Vector3 topRight = new Vector3(Screen.width, Screen.height, cameraZPosition);

        Vector3 worldBottomLeft = targetCam .ScreenToWorldPoint(bottomLeft);
        Vector3 worldTopRight = targetCam.ScreenToWorldPoint(topRight);

        Vector3 dimensions = worldTopRight - worldBottomLeft;
        float width = dimensions.x;
        float height = dimensions.y;

        transform.localScale = new Vector3(width, height, 1);
    }

    /// <summary>
    /// Multiplies tiling by the zoom relative to the starting orthographic size, and shifts uv by
    /// 0.5 * (1 - zoomFactor) so the texture scales about its centre: at zoom 2, tiling becomes 2
    /// and uv moves by -0.5.
    /// </summary>
    void TileByCameraZoom()
    {
        float zoomFactor = targetCam.orthographicSize / initProjectionSize;

        tiling = Vector2.one * zoomFactor;

        uv += Vector2.one * .5f;
        uv -= Vector2.one * .5f * zoomFactor;
    }
}
