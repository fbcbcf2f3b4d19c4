namespace GarriTor.Wave
{
	/// <summary>
	/// The maximum amount of attenuation NoiseReduction applies to a noise signal.
	/// </summary>
	public enum NoiseAttenuationLevel
	{
		None,
		Low,
		MediumLow,
		Normal,
		High,
		Automatic
	}
}
