using System;
using UnityEngine;

/// <summary>
/// Should be a child of the <see cref="Transform"/> it checks.
/// Add a <see cref="BoxCollider"/> and set it to be a trigger.
/// The <see cref="Transform"/> will be considered 'grounded' while the collider is intersecting others.
/// </summary>
[ExecuteInEditMode]
public class GroundCheck : MonoBehaviour
{
    [Tooltip("Maximum distance from the ground.")]
    public float distanceThreshold = 0.15f;

    [Tooltip("Whether this transform is grounded now.")]
    public bool isGrounded = true;

    /// <summary>
    /// Starting the ray slightly above the transform keeps it from beginning exactly on the surface
    /// it rests on.
    /// </summary>
    private const float OriginOffset = 0.001f;

    public event Action Grounded;

    private Vector3 RaycastOrigin => transform.position + Vector3.up * OriginOffset;
    private float RaycastDistance => distanceThreshold + OriginOffset;

    /// <summary>
    /// LateUpdate is called every frame, if the MonoBehaviour is enabled.
    /// LateUpdate is called after all Update functions have been called.
    /// </summary>
    private void LateUpdate()
    {
        // The ray reaches distanceThreshold below the transform, from the raised origin.
        var newGrounded = Physics.Raycast(RaycastOrigin, Vector3.down, RaycastDistance);
        // Grounded fires only on the frame the state changes from airborne to grounded.
        if (newGrounded && !isGrounded)
            Grounded?.Invoke();

        isGrounded = newGrounded;
    }

    //This script draws the ground checking ray for obvious visualization.
    private void OnDrawGizmosSelected()
    {
        // The line is white while grounded and red while airborne.
        Debug.DrawLine(RaycastOrigin, RaycastOrigin + Vector3.down * RaycastDistance, isGrounded ? Color.white : Color.red);
    }
}
