/*
 * Widens the camera field of view as the rigidbody speeds up, easing toward the target with
 * SmoothDamp over about smoothTime seconds.
 */
using UnityEngine;

public class FovByVelocity : MonoBehaviour
{
    public Rigidbody rb;
    public Camera cam;
    public float maxSpeedSqr = 14f * 14f;
    public float minFov = 60f;
    public float maxFov = 80f;
    public float smoothTime = 0.3f;

    private float currentFov;
    private float fovVelocity;

    void Start()
    {
        currentFov = cam.fieldOfView;
    }

    void Update()
    {
        // Squared speeds avoid a square root; at 7 units per second t is 49/196 = 0.25, giving 65
        // degrees with the default range.
        float t = Mathf.Clamp01(rb.linearVelocity.sqrMagnitude / maxSpeedSqr);
        float targetFov = Mathf.Lerp(minFov, maxFov, t);
        currentFov = Mathf.SmoothDamp(currentFov, targetFov, ref fovVelocity, smoothTime);
        cam.fieldOfView = currentFov;
    }
}
