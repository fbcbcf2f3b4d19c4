/*
 * Wraps a native H.265 decoder behind the managed decoder base. The constructor allocates a holder
 * and the native decoder inside it. Init forwards the worker-thread setting and the NAL units of
 * an HEVC configuration record to that native decoder, and the dispose methods free both
 * allocations. The holder pointer pimpl is the state every method reaches through deref. Init must
 * run after construction and before decoding, because it is the only place the native decoder
 * receives the configuration record's NAL units.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GarriTor.Encoder;
using GarriTor;
using GarriTor.Container.MP4;

namespace GarriTor.Decoder
{
    public partial class H265Decoder : AVideoDecoderBase, IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        H265AccessUnitTool auTool;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool m_isDisposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe InternalH265Decoder* pimpl;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        H265Transform transform;

        public unsafe H265Decoder()
        {
            // If any allocation throws, Dispose releases what was already allocated, and then the
            // exception is rethrown to the caller.
            try
            {
                pimpl = newInternalH265Decoder();

                deref(pimpl) = newH265DecoderNative();
                auTool = new H265AccessUnitTool(null);
                transform = new H265Transform();
                m_isDisposed = false;
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        void dispose()
        {
            if (!m_isDisposed)
            {
                disposeInternal();
                m_isDisposed = true;
            }
        }

        unsafe void disposeInternal()
        {
            // Frees the native decoder first, then clears the slot and finally deletes the holder,
            // so the decoder is released while the holder that points to it is still valid.
            var decoder = deref(pimpl);
            if (decoder != null)
            {
                deleteH265DecoderNative(decoder);
                delete(decoder);
            }
            deref(pimpl) = null;

            delete(pimpl);
        }

        public override unsafe VideoDecoderConfiguration Init(VideoDecoderConfiguration configuration)
        {
            base.Init(configuration);

            // The configuration is stored and marked OK before any native call is made.
            this.configuration = configuration;
            this.configuration.InitializationStatus = CodecOperationStatus.OK;
            var videoDecoderConfiguration = configuration as H265VideoDecoderConfiguration;
            // Only an H265VideoDecoderConfiguration carries a worker thread count; other
            // configuration types skip this call.
            if (videoDecoderConfiguration != null)
                setWppThreads(deref(pimpl), videoDecoderConfiguration.WppWorkerThreads);

            if (configuration.DecoderSpecificData != null)
            {
                // The decoder-specific data is turned into its parsed binary form and read as an
                // HEVC configuration record; each NAL unit of every group is pinned, handed to the
                // native decoder by pointer and byte count, then unpinned.
                var specificData = configuration.DecoderSpecificData.ToBinaryRepresentation(DecoderSpecificDataOutputType.Parsed);
                var config = HevcDecoderConfigurationRecord.Create(specificData.Array);

                foreach (var nalGroup in config.NalGroups)
                {
                    foreach (var nal in nalGroup.Nals)
                    {
                        var data = (byte*)nal.Pin().ToPointer();

                        setInternalH265DecoderProperties(deref(pimpl), data, (uint)nal.Count);

                        nal.Unpin();
                    }
                }
            }

            return configuration;
        }

        public override VideoFrameType Predict(MediaBuffer<byte> inputBuffer)
        {
            return VideoFrameType.I;
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // On the managed path, dispose() frees native memory once and base.Dispose runs even
            // if that throws; the finalizer path frees native memory directly.
            if (disposing)
            {
                try
                {
                    dispose();
                }
                finally
                {
                    base.Dispose();
                }
            }
            else
            {
                disposeInternal();
            }
        }

        ~H265Decoder()
        {
            Dispose(false);
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            // The native memory is already freed, so the finalizer is suppressed to keep it from
            // running disposeInternal a second time.
            GC.SuppressFinalize(this);
        }
    }
}
