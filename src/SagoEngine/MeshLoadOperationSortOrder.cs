namespace SagoEngine
{
	/// <summary>
	/// Mesh load operation sort order.
	/// </summary>
	public enum MeshLoadOperationSortOrder {
		/// <summary>
		/// Descending is the zero value and therefore the default order.
		/// </summary>
		Descending,
		Ascending
	}
}
