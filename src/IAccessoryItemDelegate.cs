/// <summary>
/// Activity item callbacks for accessories; AccessorySceneManager implements it.
/// </summary>
public interface IAccessoryItemDelegate : IActivityItemDelegate {
}
