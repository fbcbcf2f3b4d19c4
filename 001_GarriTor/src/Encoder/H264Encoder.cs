/*
 * High-level H.264 encoder that creates an accelerated or a software engine on the first Init.
 * Encoding, frame-type queries, output and decoder configuration data are all forwarded to that
 * engine. Init accepts only an H264VideoEncoderConfiguration; otherwise, or when the mode names no
 * engine, it marks the returned configuration InvalidParameters. Every forwarding member needs an
 * engine to have been chosen first, since the engine field stays null until Init sets it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using GarriTor.Helpers;

namespace GarriTor.Encoder
{
    /// <summary>
    /// This implementation represents high-level H264/MPEG-4 Part 10 encoder
    /// and can internally use either software or accelerated hardware implementation.
    /// </summary>
    public class H264Encoder : AVideoEncoderBase, IDisposable
	{
        /// <summary>
        /// Chosen once; later Init calls reuse it even if the requested mode changes.
        /// </summary>
        protected APVideoEncoderBase encoder;
        private bool m_isDisposed;
        private bool isInitialized;

		public H264Encoder()
            :base()
		{
			m_isDisposed = false;
            encoder = null;
            // The codec is fixed to H.264 at construction.
            Codec = Codec.H264;
		}

        ~H264Encoder()
        {
            Dispose(false);
        }

        private void DisposeManaged()
        {
            // The flag keeps the engine from being disposed twice by repeated Dispose calls.
            if (!m_isDisposed)
            {
                if (encoder != null)
                {
                    encoder.Dispose();
                }
                DisposeUnmanaged();
                m_isDisposed = true;
            }
        }

        private void DisposeUnmanaged()
        {
        }

		protected virtual void Dispose(bool managed)
		{
            if(managed)
			{
                DisposeManaged();
            }
            else
			{
                DisposeUnmanaged();
			}
		}

        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override VideoEncoderConfiguration Init(VideoEncoderConfiguration configuration)
        {
            // A configuration of any other type gets InvalidParameters and is returned as the
            // result.
            var configH264 = configuration as H264VideoEncoderConfiguration;
            if (configH264 == null)
            {
                configuration.InitializationStatus = CodecOperationStatus.InvalidParameters;
                return configuration;
            }

            // Only the first Init with a known mode creates an engine; an existing engine is kept.
            if (encoder == null)
            {
                if (configH264.Mode == H264EncoderMode.Accelerated)
                {
                    encoder = new H264EncoderAccelerated();
                }
                else if (configH264.Mode == H264EncoderMode.Software)
                {
                    encoder = new H264EncoderSoftware();
                }
            }

            // Any other mode has no engine, and is marked InvalidParameters like a configuration
            // that is not H.264.
            if (encoder == null)
            {
                configuration.InitializationStatus = CodecOperationStatus.InvalidParameters;
                return configuration;
            }

            // The engine initialises from the original configuration, and its result is returned
            // unchanged.
            return encoder.Init(configuration);
        }

        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return encoder.Transform(inputBuffer);
        }

        public virtual VideoFrameType LastEncodedFrameType
        {
            get { return encoder.LastEncodedFrameType; }
        }

        public override MediaBufferCollection<MediaBuffer<Byte>> OutputQueue
        { 
            get { return encoder.OutputQueue; } 
        }

        public override MediaBuffer<Byte> GetDecoderConfigurationInfo()
        {
            return encoder.GetDecoderConfigurationInfo();
        }
    }
}
