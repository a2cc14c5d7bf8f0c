/*
 * Spins a rigidbody wheel around its local X axis with the arrow keys and passes its spin rate to
 * a shader's _MotionAmount property.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
	private static class Uniforms
	{
		internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
	}

	public float acceleration;
	public Renderer motionVectorRenderer;

	private Rigidbody m_Rigidbody;

	void Start()
	{
		m_Rigidbody = GetComponent<Rigidbody>();
		m_Rigidbody.maxAngularVelocity = 100;
	}

	void Update ()
	{
		if (Input.GetKey(KeyCode.UpArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0.0f, 0.0f), ForceMode.VelocityChange);
		else if (Input.GetKey(KeyCode.DownArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0.0f, 0.0f), ForceMode.VelocityChange);

		// Negating makes forward spin positive: at -20 rad/s around X the parameter is 0.2, and
		// the clamp keeps it within ±0.25.
		float parameter = (-m_Rigidbody.angularVelocity.x) / 100f;
		if (motionVectorRenderer)
		{
			motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(parameter, -0.25f, 0.25f));
		}
	}
}
