/*
 * Wraps an H.264 decoding engine behind the common video decoder interface. On each Init it
 * chooses a hardware-accelerated or a software engine, and Transform, Predict and OutputQueue are
 * forwarded to that engine. Init must run before Transform or Predict, because the inner decoder
 * field stays null until then; only OutputQueue falls back to an empty collection. The ring buffer
 * provider is kept in step: Init hands the current one to each new engine, and SetBufferProvider
 * passes a later one to an engine that already exists. Disposal releases the inner engine once,
 * guarded by a flag, while the finalizer path runs only the unmanaged cleanup.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using GarriTor.Helpers;

namespace GarriTor.Decoder
{
    /// <summary>
    /// This implementation represents high-level H264/MPEG-4 Part 10 decoder
    /// and can internally use either software or accelerated hardware implementation.
    /// </summary>
    public class H264Decoder : AVideoDecoderBase, IDisposable
    {
        /// <summary>
        /// The engine created by Init; each later Init disposes it and replaces it.
        /// </summary>
        private IVideoDecoderBase decoder;
        private bool m_isDisposed;
        private LogFactory<H264Decoder> log;

        public H264Decoder()
        {
            try
            {
                decoder = null;
                log = new LogFactory<H264Decoder>();
            }
            catch
            {
                // If construction throws, whatever was set up is disposed before the exception is
                // rethrown.
                Dispose();
                throw;
            }
        }

        ~H264Decoder()
        {
            Dispose(false);
        }

        private void DisposeManaged()
        {
            // The flag makes a repeated Dispose a no-op for the inner engine, so this path never
            // disposes it twice.
            if (!m_isDisposed)
            {
                if (decoder != null)
                {
                    decoder.Dispose();
                }
                decoder = null;
                DisposeUnmanaged();
                m_isDisposed = true;
            }
        }

        private void DisposeUnmanaged()
        {
        }

        public override VideoDecoderConfiguration Init(VideoDecoderConfiguration configuration)
        {
            base.Init(configuration);

            // A decoder from an earlier Init is released before the new one replaces it.
            if (decoder != null)
            {
                decoder.Dispose();
            }

            // The accelerated engine needs all four conditions: an H.264-specific configuration,
            // its HardwareAccelerated flag set, Windows Vista or later, and a non-server edition.
            // For example, a plain VideoDecoderConfiguration on a desktop system still gets the
            // software engine.
            if (configuration is H264VideoDecoderConfiguration && (configuration as H264VideoDecoderConfiguration).HardwareAccelerated
                && WindowsVersion.IsGreaterOrEqual(WindowsVersionType.WindowsVista) && !WindowsVersion.IsServer)
            {
                log.Debug("Creating accelerated decoder instance.");

                decoder = new H264DecoderAccelerated();
                decoder.SetBufferProvider(ringBuffer);
            }
            else
            {
                log.Debug("Creating decoder instance.");
                // Setup decoder
                decoder = new H264DecoderSoftware();
                decoder.SetBufferProvider(ringBuffer);
            }

            // The engine's own result is returned, so its InitializationStatus tells the caller
            // whether setup succeeded.
            var status = decoder.Init(configuration);
            log.Debug(string.Format("initialization result {0}", status.InitializationStatus));
            return status;
        }

        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // A null buffer is reported as FatalError without reaching the engine; every other
            // result comes straight from the engine, and non-OK results are logged.
            if (inputBuffer == null)
            {
                return CodecOperationStatus.FatalError;
            }

            var ret = decoder.Transform(inputBuffer);
            if (ret != CodecOperationStatus.OK)
            {
                log.Debug(string.Format("Transform returned {0}.", ret));
            }
            return ret;
        }

        public override VideoFrameType Predict(MediaBuffer<byte> inputBuffer)
        {
            return decoder.Predict(inputBuffer);
        }

        public override MediaBufferCollection<MediaBuffer<Byte>> OutputQueue
        {
            // Before Init there is no engine, so a new empty collection is returned rather than
            // null.
            get { return decoder == null ? new MediaBufferCollection<MediaBuffer<byte>>() : decoder.OutputQueue; }
        }

        public override void SetBufferProvider(LockableOffsetBufferProvider<OffsetBuffer<Byte>> ringBuffer)
        {
            // The base keeps the provider for later Init calls, and an existing engine is switched
            // to it at once.
            base.SetBufferProvider(ringBuffer);
            if (decoder != null)
            {
                decoder.SetBufferProvider(ringBuffer);
            }
        }

        protected virtual void Dispose(bool managed)
        {
            if (managed)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    // Sits in finally so the base is disposed even if disposing the engine throws.
                    base.Dispose();
                }
            }
            else
            {
                DisposeUnmanaged();
            }
        }

        public sealed override void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because the managed path above has already run the
            // cleanup the finalizer would.
            GC.SuppressFinalize(this);
        }
    }
}
