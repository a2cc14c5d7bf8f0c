/*
 * On the Jump button, pushes the rigidbody upward and raises Jumped, but only while the optional
 * GroundCheck reports the object grounded.
 */
using UnityEngine;
using System;

public class Jump : MonoBehaviour
{
    public float jumpStrength = 2;
    public event Action Jumped;

    [SerializeField, Tooltip("Prevents jumping when the transform is in mid-air.")]
    private GroundCheck groundCheck;

    private Rigidbody rb;

    private void Reset()
    {
        groundCheck = GetComponentInChildren<GroundCheck>();
    }

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void LateUpdate()
    {
        if (Input.GetButtonDown("Jump"))
        {
            // Without an assigned GroundCheck, jumping is allowed even in mid-air.
            if (!groundCheck || groundCheck.isGrounded)
            {
                // Launch 
                rb.AddForce(Vector3.up * 100 * jumpStrength);

                // Jumped fires only when the force was applied; jumpStrength 2 means an upward
                // force of 200.
                Jumped?.Invoke();
            }
        }
    }
}
