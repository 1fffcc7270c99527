namespace SagoBiz
{
	/// <summary>
	/// State.
	/// </summary>
	public enum ContentState
	{
		Unknown,

		/// <summary>
		/// TurnOn and TurnOff are transitional states between Off and On.
		/// </summary>
		TurnOn,
		On,
		TurnOff,
		Off
	}
}
