/*
 * Wraps a native MPEG-4 decoder: it is allocated in the constructor and freed through the same
 * dispose pattern as the H.265 decoder. It also predicts a frame's type by scanning the raw
 * bitstream. Predict looks for the MPEG-4 VOP start code 00 00 01 B6 and reads the coding type
 * from the two high bits of the byte that follows.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GarriTor.Encoder;

namespace GarriTor.Decoder
{
    public partial class MPEG4Decoder : AVideoDecoderBase, IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool m_isDisposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe global::Decoder.MPEG4Decoder* decoder;                    // Do not manually modify MPEG4 native decoder!

        public unsafe MPEG4Decoder()
        {
            m_isDisposed = false;
            // On any failure the partly built object is disposed and the exception is rethrown.
            try
            {
                decoder = newMPEG4Decoder();
                DelegateInvocation.Invoke();
            }
            catch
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

        public override VideoFrameType Predict(MediaBuffer<byte> inputBuffer)
        {
            // The bound Count - 4 keeps index i + 4 inside the buffer; buffers shorter than five
            // bytes skip the loop and return N.
            for (var i = 0; i < inputBuffer.Buffer.Count - 4; i++)
            { 
                if(inputBuffer.Buffer[i] == 0 && inputBuffer.Buffer[i + 1] == 0 && inputBuffer.Buffer[i + 2] == 1 && inputBuffer.Buffer[i + 3] == 182)
                {
                    // Example: a following byte of 0x58 is 01011000, and shifting it right by 6
                    // gives 1, so the frame is P; shifting a byte by 6 only yields 0 to 3.
                    switch(inputBuffer.Buffer[i + 4] >> 6)
                    {
                        case 0:
                            return VideoFrameType.I;
                        case 1:
                            return VideoFrameType.P;
                        case 2:
                            return VideoFrameType.B;
                        case 3:
                            return VideoFrameType.S;
                        default:
                            return VideoFrameType.N;
                    }
                }
            }

            // No VOP start code was found, so the frame type is unknown.
            return VideoFrameType.N;
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The managed path frees native memory once and always reaches base.Dispose; the
            // finalizer path calls disposeInternal directly.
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

        ~MPEG4Decoder()
        {
            Dispose(false);
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
