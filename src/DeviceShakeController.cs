using UnityEngine;

// Reports a shake when the device's acceleration changes by more than ShakeAllowance in one frame.
public class DeviceShakeController : MonoBehaviour
{
	const float COOLDOWN = 1f; // seconds between two reported shakes

	Vector3 m_LastAcceleration;
	float m_Cooldown;

	public IDeviceShakeDelegate Delegate { get; set; }
	public float ShakeAllowance { get; set; }

	void OnEnable()
	{
		m_LastAcceleration = Input.acceleration;
	}

	void Update()
	{
		var acceleration = Input.acceleration;
		var magnitude = (acceleration - m_LastAcceleration).magnitude;
		m_LastAcceleration = acceleration;

		if (m_Cooldown > 0)
		{
			m_Cooldown -= Time.deltaTime;
			return;
		}

		if (magnitude > ShakeAllowance && Delegate != null)
		{
			m_Cooldown = COOLDOWN;
			Delegate.OnDeviceShook(magnitude);
		}
	}
}
