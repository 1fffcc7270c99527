/// <summary>
/// Five callbacks, each given the ActivityItem, for appearing, release, sinking, splashing and
/// dropping.
/// </summary>
public interface IActivityItemDelegate {
	void OnActivityItemAppear(ActivityItem item);
	void OnActivityItemRelease(ActivityItem item);
	void OnActivityItemSank(ActivityItem item);
	void OnActivityItemSplash(ActivityItem item);
	void OnActivityItemDropping(ActivityItem item);
}
