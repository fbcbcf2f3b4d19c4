/*
 * Bridges RtmpPublish to its native publisher: Init stores the configuration and sets initCalled;
 * the private senders pass metadata and stream parameters to pub.
 */
namespace GarriTor.Rtmp
{
	public unsafe partial class RtmpPublish
	{
		/// <summary>
		/// Sets the configuration to publish; StartPublish announces it.
		/// </summary>
		/// <param name="configuration">The publisher configuration.</param>
		public void Init(RtmpPublisherConfiguration configuration)
		{
			this.publisherConfiguration = configuration;
			this.initCalled = true;
		}
		
		void PublishMetaData()
		{
			// Each flag is true only when that configuration is non-null.
			this.pub->sendMetaData(publisherConfiguration.VideoConfiguration != null, publisherConfiguration.AudioConfiguration != null);
		}
		
		void PublishVideoParameters(VideoEncoderConfiguration configuration)
		{
			this.pub->sendVideoParameters(configuration);
		}
		
		void PublishAudioParameters(AudioEncoderConfiguration configuration)
		{
			this.pub->sendAudioParameters(configuration);
		}
	}
}
