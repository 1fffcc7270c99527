/// <summary>
/// Callback that receives the value a fade finished at.
/// </summary>
public interface IFadeDelegate {
	void OnFadeComplete(float toValue);
}
