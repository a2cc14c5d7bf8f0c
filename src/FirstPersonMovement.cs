using UnityEngine;

public class FirstPersonMovement : MonoBehaviour
{
    public float speed = 5;

    private Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // The axes move the character relative to the way it faces; the vertical speed is left to
        // gravity and jumps.
        Vector2 targetVelocity = new Vector2(Input.GetAxis("Horizontal") * speed, Input.GetAxis("Vertical") * speed);
        rb.linearVelocity = transform.rotation * new Vector3(targetVelocity.x, rb.linearVelocity.y, targetVelocity.y);
    }
}
