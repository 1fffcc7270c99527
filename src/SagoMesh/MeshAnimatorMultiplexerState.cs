namespace SagoMesh
{
	/// <summary>
	/// Multiplexer state.
	/// </summary>
	public enum MeshAnimatorMultiplexerState {
		/// <summary>
		/// Generate comes before Ready; Unknown (0) is the default.
		/// </summary>
		Unknown,
		Generate,
		Ready
	}
}
