/*
 * Mouse-wheel zoom: scrolling accumulates into currentZoom between 0 and 1, which blends the
 * camera's field of view from defaultFOV to maxZoomFOV.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Zoom : MonoBehaviour
{
    private Camera _camera;

    [Range(0, 1)]
    public float currentZoom = 0;
    public float defaultFOV = 60;
    public float maxZoomFOV = 15;
    public float sensitivity = 1.0f;

    private void Awake()
    {
        _camera = GetComponent<Camera>();

        // A camera left zoomed (edit mode saves it so) keeps the inspector value instead.
        if (_camera && currentZoom == 0)
        {
            defaultFOV = _camera.fieldOfView;
        }
    }

    private void Update()
    {
        // One wheel notch at sensitivity 1 adds 0.05, so twenty notches go from no zoom to full
        // zoom.
        currentZoom += Input.mouseScrollDelta.y * sensitivity * 0.05f;
        currentZoom = Mathf.Clamp01(currentZoom);

        // With the defaults, currentZoom 0.5 gives 37.5 degrees.
        if (_camera)
            _camera.fieldOfView = Mathf.Lerp(defaultFOV, maxZoomFOV, currentZoom);
    }
}
