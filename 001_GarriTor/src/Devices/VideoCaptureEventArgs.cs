namespace GarriTor.Devices
{
	/// <summary>
	/// EventArgs for Video Capture samples available.
	/// </summary>
	public class VideoCaptureEventArgs
		: global::System.EventArgs
	{
		/// <summary>
		/// Sampled Picture Buffer AbstractMediaBuffer derrivative.
		/// </summary>
		public GarriTor.PictureMediaBuffer Sample;
		/// <summary>
		/// Internal, so only this assembly creates these arguments; Sample is assigned after
		/// construction.
		/// </summary>
		internal VideoCaptureEventArgs()
		{
		}
	}
}
