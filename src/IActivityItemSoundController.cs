/// <summary>
/// Callback that receives the ActivityItemSoundController state whose sound completed.
/// </summary>
public interface IActivityItemSoundController {
	void OnSoundComplete(ActivityItemSoundController.States state);
}
