/*
 * Widens an orthographic camera while the mouse is dragged, by an amount that grows with drag
 * length, and eases it back to the starting size once the drag ends. The drag callbacks set
 * targetZoom and the isZooming flag. Update pulls targetZoom home when no drag is active and
 * smooth-damps the camera size toward it, keeping zoomVel between frames.
 */
using UnityEngine;

public class CameraZoomDragScaler : MonoBehaviour
{
    public MouseInputBehaviour dragComp;
    public Camera targetCam;
    public float zoomSpeed = 2;

    public float minMagDrag = 1;
    public float maxMagDrag = 3;
    public float maxZoomFactor = 2;
    public float smoothZoomTime = 0.4f;
    public float smoothingClamp = 3;
    public float smoothResetFactor = 3;

    public float resetSpeed = 5;
    float initZoom;
    float currZoom;
    float targetZoom;

    bool isZooming = false;

    float zoomVel;
    // Start is called before the first frame update
    void Start()
    {
        if (dragComp == null)
        {
            dragComp = FindObjectOfType<MouseInputBehaviour>();
        }
        dragComp.onDragHandler += OnDragHandler;
        dragComp.onDragFinishHandler += OnDragFinished;

        if (targetCam == null)
            targetCam = Camera.main;

        initZoom = targetCam.orthographicSize;
        currZoom = targetZoom = initZoom;
    }
    private void Update()
    {
        if (!isZooming)
        {
            // While idle, the target returns to initZoom at resetSpeed units per second.
            targetZoom = Mathf.MoveTowards(targetZoom, initZoom, Time.deltaTime * resetSpeed);
        }
        

        // After a drag, the smoothing time is divided by smoothResetFactor (0.4 / 3 ≈ 0.13 s with
        // defaults), so the return eases faster than the zoom-out; smoothingClamp caps how fast
        // the size can change.
        currZoom = Mathf.SmoothDamp(currZoom, targetZoom, ref zoomVel, isZooming ? smoothZoomTime : smoothZoomTime / smoothResetFactor, smoothingClamp);

        targetCam.orthographicSize = currZoom;
            
    }
    void OnDragHandler(Vector2 dragDelta)
    {
        if (!isZooming)
            isZooming = true;

        float dragMag = dragDelta.magnitude;

        // Drag length maps to 0..1: with the defaults a length of 2 gives alpha 0.5, and any
        // length of 3 or more gives the full zoom of initZoom times maxZoomFactor.
        float alpha = Mathf.Clamp01(Mathf.InverseLerp(minMagDrag, maxMagDrag, dragMag));

        targetZoom = Mathfx.Lerp(initZoom, initZoom * maxZoomFactor, alpha);
    }
    void OnDragFinished(Vector2 dragEnd)
    {
        isZooming = false;
    }
   
}
