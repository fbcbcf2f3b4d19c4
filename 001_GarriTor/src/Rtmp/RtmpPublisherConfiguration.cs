namespace GarriTor.Rtmp
{
	/// <summary>
	/// What an RTMP stream publishes: the video and the audio configuration, either of which may be null.
	/// </summary>
	public class RtmpPublisherConfiguration
	{
		/// <summary>
		/// Gets or sets the configuration of the published video.
		/// </summary>
		public VideoEncoderConfiguration VideoConfiguration { get; set; }
		
		/// <summary>
		/// Gets or sets the configuration of the published audio.
		/// </summary>
		public AudioEncoderConfiguration AudioConfiguration { get; set; }
	}
}
