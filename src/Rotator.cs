using UnityEngine;

/// <summary>
/// Turns its transform around an axis at a steady speed in degrees a second.
/// </summary>
public class Rotator : MonoBehaviour
{
	[SerializeField]
	float m_speed;
	[SerializeField]
	Vector3 m_axis = Vector3.up;
	[SerializeField]
	Space m_space = Space.Self;

	public void SetupRotation(float speed, Vector3 axis, Space space)
	{
		m_speed = speed;
		m_axis = axis;
		m_space = space;
	}

	void Update()
	{
		transform.Rotate(m_axis * m_speed * Time.deltaTime, m_space);
	}
}
