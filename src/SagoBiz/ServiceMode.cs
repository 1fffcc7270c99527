namespace SagoBiz
{
	/// <summary>
	/// Mode.
	/// </summary>
	public enum ServiceMode {
		/// <summary>
		/// Unknown is 0, the default; Local is 1, Debug 2 and Release 3.
		/// </summary>
		Unknown,
		Local,
		Debug,
		Release,
	}
}
