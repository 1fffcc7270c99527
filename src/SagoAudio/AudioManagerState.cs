namespace SagoAudio
{
	/// <summary>
	/// Manager state.
	/// </summary>
	public enum AudioManagerState {
		/// <summary>
		/// Unknown is zero, so an unset state reads Unknown rather than Quit.
		/// </summary>
		Unknown,
		Quit
	}
}
