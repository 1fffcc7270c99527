/// <summary>
/// Callback that is given a shake magnitude and returns an int to its caller.
/// </summary>
public interface IDeviceShakeDelegate {
	int OnDeviceShook(float shakeMagnitude);
}
