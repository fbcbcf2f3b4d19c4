namespace GarriTor.Devices
{
	/// <summary>
	/// Standard formats a wave device reports (the dwFormats flags).
	/// </summary>
	[System.Flags]
	public enum WaveFormats
	{
	}

	/// <summary>
	/// Optional features a wave device reports (the dwSupport flags).
	/// </summary>
	[System.Flags]
	public enum WaveDeviceCapabilities
	{
	}
}
