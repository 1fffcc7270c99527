namespace SagoUtils
{
	/// <summary>
	/// Component pool element.
	/// </summary>
	public interface IComponentPoolElement
	{
		/// <summary>
		/// Raises the depool event.
		/// </summary>
		/// <param name="pool">Pool.</param>
		void OnDepool (IComponentPool pool);

		/// <summary>
		/// Raises the repool event.
		/// </summary>
		/// <param name="pool">Pool.</param>
		void OnRepool (IComponentPool pool);
	}
}
