using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float angularSpeed = 560;
    public Vector3 axis = Vector3.forward;
    // Update is called once per frame
    void Update()
    {
        // Turns angularSpeed degrees per second around the axis.
        transform.Rotate(axis*angularSpeed*Time.deltaTime);
    }
}
