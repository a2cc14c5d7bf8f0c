/*
 * Mouse look: raw mouse deltas are scaled, smoothed and summed into yaw and pitch angles, then
 * pitch rotates this transform and yaw rotates the character.
 */
using UnityEngine;

public class FirstPersonLook : MonoBehaviour
{
    public float sensitivity = 2f;
    public float smoothing = 1.5f;

    [SerializeField] private Transform character;
    private Vector2 velocity;
    private Vector2 frameVelocity;

    private void Reset()
    {
        // Runs in the editor's Reset; with no FirstPersonMovement in the parents this throws.
        character = GetComponentInParent<FirstPersonMovement>().transform;
    }

    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Update()
    {
        // While paused the view stays still.
        if (Time.timeScale == 0f)
            return;
        Vector2 mouseDelta = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
        Vector2 rawFrameVelocity = Vector2.Scale(mouseDelta, Vector2.one * sensitivity);
        rawFrameVelocity *= Time.timeScale;
        // With smoothing 1.5 at time scale 1, frameVelocity moves two thirds of the way toward the
        // raw value each frame.
        frameVelocity = Vector2.Lerp(frameVelocity, rawFrameVelocity, 1 / smoothing * Time.timeScale);
        velocity += frameVelocity;
        // Pitch stays within ±90 degrees, so the view cannot flip over.
        velocity.y = Mathf.Clamp(velocity.y, -90, 90);
        transform.localRotation = Quaternion.AngleAxis(-velocity.y, Vector3.right);
        character.localRotation = Quaternion.AngleAxis(velocity.x, Vector3.up);
    }
}
