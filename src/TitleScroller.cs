/*
 * Moves this transform upward at speed local units per second, independent of frame rate.
 */
using UnityEngine;

public class TitleScroller : MonoBehaviour
{
    public float speed = 400;

    private void Update()
    {
        transform.localPosition += Vector3.up * speed * Time.deltaTime;
    }
}
