namespace SagoUtils
{
	/// <summary>
	/// Component pool.
	/// </summary>
	public interface IComponentPool
	{
		/// <summary>
		/// Cleanup the specified element.
		/// </summary>
		/// <param name="element">Element.</param>
		void Cleanup (IComponentPoolElement element);

		/// <summary>
		/// Depool this instance.
		/// </summary>
		IComponentPoolElement Depool ();

		/// <summary>
		/// Repool the specified element.
		/// </summary>
		/// <param name="element">Element.</param>
		void Repool (IComponentPoolElement element);
	}
}
