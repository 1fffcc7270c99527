namespace SagoMesh
{
	/// <summary>
	/// Direction.
	/// </summary>
	public enum MeshAnimatorDirection {
		/// <summary>
		/// Forward is 0, so a zeroed field means forward playback.
		/// </summary>
		Forward,
		Reverse
	}
}
