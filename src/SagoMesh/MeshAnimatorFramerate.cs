namespace SagoMesh
{
	/// <summary>
	/// Framerates.
	/// </summary>
	public enum MeshAnimatorFramerate {
		/// <summary>
		/// Variable is 0, the default when nothing is set.
		/// </summary>
		Variable,
		Fixed
	}
}
