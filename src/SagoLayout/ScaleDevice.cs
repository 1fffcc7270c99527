namespace SagoLayout
{
	/// <summary>
	/// Scale devices.
	/// </summary>
	public enum ScaleDevice {
		/// <summary>
		/// An unassigned field reads Unknown, neither Phone nor Tablet.
		/// </summary>
		Unknown,
		Phone,
		Tablet
	}
}
