/// <summary>
/// Adds a callback that takes the eaten FoodItem to the activity item callbacks.
/// </summary>
public interface IFoodItemDelegate : IActivityItemDelegate {
	void OnFoodEaten(FoodItem item);
}
