namespace GarriTor.Imaging
{
	/// <summary>
	/// Settings of the correlation filter tracker: filter and scale window sizes, the number of scale
	/// levels, and the regularizers and learning rates for position (space) and scale.
	/// </summary>
	public class ObjectTrackerConfiguration
	{
		public int FilterSize { get; set; }
		public int NumScaleLevels { get; set; }
		public int ScaleWindowSize { get; set; }
		public float RegularizerSpace { get; set; }
		public float NuSpace { get; set; }
		public float RegularizerScale { get; set; }
		public float NuScale { get; set; }
		public float ScalePyramidAlpha { get; set; }
	}
}
