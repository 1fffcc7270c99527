namespace SagoBiz
{
	/// <summary>
	/// Mode.
	/// </summary>
	public enum AnalyticsMode
	{
		/// <summary>
		/// Unknown is the zero value, so a mode never set is neither Debug nor Release.
		/// </summary>
		Unknown,
		Debug,
		Release
	}
}
