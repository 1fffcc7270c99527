namespace SagoLayout
{
	/// <summary>
	/// Preset.
	/// </summary>
	public enum ScalePreset {
		/// <summary>
		/// Custom is 3, after the named presets; None is the default.
		/// </summary>
		None,
		Phone,
		Tablet,
		Custom
	}
}
