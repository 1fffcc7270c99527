namespace SagoEngine
{
	/// <summary>
	/// Mesh load operation state.
	/// </summary>
	public enum MeshLoadOperationState {
		/// <summary>
		/// Unknown is 0, the value before any state is assigned.
		/// </summary>
		Unknown,
		Running,
		Cancelled,
		Done
	}
}
