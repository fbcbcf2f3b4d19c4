/*
 * Maps a codec identifier to a concrete video decoder, either bare or already initialised from a
 * track description. The Codec overload only constructs the decoder, falls back to
 * NullVideoDecoder for codecs it does not list, and leaves Init to the caller. The TrackInfo
 * overload builds a configuration from the track and adjusts it for codecs that need stream input.
 * It then runs Init and checks the status recorded on that configuration; codecs it does not list
 * yield null. A single static object is also exposed for callers that serialise decoder
 * initialisation.
 */
using System.Text;
using GarriTor.Helpers;

namespace GarriTor.Decoder
{
    public class VideoDecoderFactory
    {
        /// <summary>
        /// Shared by every caller of GetDecoderInitializationSync; nothing in this class locks on
        /// it.
        /// </summary>
        private static object decoderInitSyncObject = new object();

        /// <summary>
        /// The private constructor means the class is used only through its static methods.
        /// </summary>
        private VideoDecoderFactory()
        {
        }
        
        /// <summary>
        /// Returns an uninitialised decoder, so the caller must call Init before use.
        /// </summary>
        public static IVideoDecoderBase CreateDecoder(Codec codec)
        {
            switch (codec)
            {
                case Codec.V34:
                    return new H263Decoder();

                case Codec.MPEG4V:
                    return new MPEG4Decoder();

                case Codec.H264:
                    return new H264Decoder();

                case Codec.H265:
                    return new H265Decoder();

                case Codec.VC1:
                    return new VC1Decoder();

                case Codec.VP8:
                    return new VP8Decoder();

                case Codec.VP9:
                    return new VP9Decoder();

                case Codec.AV1:
                    return new AV1Decoder();

                // Codecs without a case get a NullVideoDecoder here rather than null, unlike the
                // TrackInfo overload.
                default:
                    return new NullVideoDecoder();
            }
        }

        public static IVideoDecoderBase CreateDecoder(TrackInfo info)
        {
            // One configuration is built per call and then adjusted per codec before Init.
            var configuration = DecoderConfigurationFactory.CreateVideoConfiguration(info);
            
            switch (info.Codec)
            {
                case Codec.V34:
                {
                    var decoder = new H263Decoder();
                    decoder.Init(configuration);
                    // The check reads InitializationStatus from the configuration object passed to
                    // Init, not from the value Init returns.
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder." );
                    return decoder;
                }

                case Codec.MPEG4V:
                {
                    var decoder = new MPEG4Decoder();
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }

                case Codec.H264:
                {
                    var decoder = new H264Decoder();
                    // H.264 tracks are decoded as a stream in Annex B form, so these two settings
                    // override whatever the track-derived configuration held.
                    configuration.VideoSource = StreamSources.Stream;
                    configuration.Encapsulation = Encapsulation.Annex_B;
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }

                case Codec.H265:
                {
                    var decoder = new H265Decoder();
                    // H.265 changes only the source to a stream; its encapsulation stays as
                    // derived from the track.
                    configuration.VideoSource = StreamSources.Stream;
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }

                // Raw image, RGB and I420 tracks share a NullVideoDecoder, which is still
                // initialised and checked like the real decoders.
                case Codec.RAW_IMAGE:
                case Codec.RGB:
                case Codec.I420:
                {
                    var decoder = new NullVideoDecoder();
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }

                case Codec.VC1:
                {
                    var decoder = new VC1Decoder();
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }

                case Codec.VP8:
                { 
                    var decoder = new VP8Decoder();
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }

                case Codec.VP9:
                {
                    var decoder = new VP9Decoder();
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }

                case Codec.AV1:
                {
                    var decoder = new AV1Decoder();
                    // AV1, like H.265, is switched to stream input before Init.
                    configuration.VideoSource = StreamSources.Stream;
                    decoder.Init(configuration);
                    Precondition.Evaluate(configuration.InitializationStatus == CodecOperationStatus.OK,
                        "Failed to initialize decoder.");
                    return decoder;
                }
            }

            // Codecs without a case above return null, so callers must check the result.
            return null;
        }

        internal static object GetDecoderInitializationSync()
        {
            // The same object is returned on every call, so all callers lock on one monitor.
            return VideoDecoderFactory.decoderInitSyncObject;
        }
    }
}
