/*
 * Hardware-accelerated H.264 engine used by the high-level decoder. Its constructor allocates a
 * native implementation block and builds a native decoder inside a raw 160-byte allocation. It
 * classifies input buffers by the NAL unit type after their first start code, without decoding
 * them. Disposal follows the pattern of the other codec wrappers: a flag guards the managed path,
 * the finalizer runs only the unmanaged cleanup, and the base class is disposed in a finally
 * block.
 */
#define DEBUG

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using GarriTor.Encoder;
using GarriTor.Helpers;

namespace GarriTor.Decoder
{
    internal unsafe partial class H264DecoderAccelerated : AVideoDecoderBase, IDisposable
    {
        private bool preferYV12;
        private bool m_isDisposed;
        private H264AccessUnitTool auTool;
        private InternalH264ACC* pimpl;

        public H264DecoderAccelerated()
        {
            try
            {
                DelegateInvocation.Invoke();
                pimpl = (InternalH264ACC*)NativeMethods.New((uint)sizeof(InternalH264ACC));
                // A 160-byte native decoder; if its constructor throws, the raw block is freed and
                // the error rethrown. A null allocation stores null.
                var memory = (global::Decoder.H264Decoder2*)NativeMethods.New(160u);
                try
                {
                    pimpl->decoder = memory != null ? NativeMethods.ConstructH264Decoder2(memory) : null;
                }
                catch
                {
                    NativeMethods.Delete(memory, 160u);
                    throw;
                }

                preferYV12 = false;
            }
            catch
            {
                // Any failure, including a failed native construction, disposes the partly built
                // object before rethrowing.
                this.Dispose();
                throw;
            }
        }

        ~H264DecoderAccelerated()
        {
            Dispose(false);
        }

        private void DisposeManaged()
        {
            if (!m_isDisposed)
            {
                DisposeUnmanaged();
                m_isDisposed = true;
            }
        }

        public override VideoFrameType Predict(MediaBuffer<byte> inputBuffer)
        {
            // Four bytes or fewer cannot hold a three-byte start code plus a header byte, so no
            // frame type is reported.
            if (inputBuffer.Buffer.Count <= 4)
            {
                return VideoFrameType.None;
            }

            int p = 0;
            // Only start codes beginning in the first 21 bytes are considered, and keeping p below
            // Count - 4 keeps the read at p + 3 inside the buffer.
            while (p <= 20 && p < inputBuffer.Buffer.Count - 4)
            {
                if (inputBuffer.Buffer[p] == 0x00 && inputBuffer.Buffer[p + 1] == 0x00 &&
                    inputBuffer.Buffer[p + 2] == 0x01)
                {
                    // The low five bits of the byte after the start code are the NAL unit type.
                    // For example, 00 00 00 01 65 matches at p = 1, and 0x65 & 0x1F = 5 gives
                    // IFrame.
                    sbyte startCode = (sbyte)(inputBuffer.Buffer[p + 3] & 0x1F);
                    switch (startCode)
                    {
                        case 0x01: //1	Coded slice of a non-IDR picture
                            return VideoFrameType.PredictedFrame;
                        case 0x05: //5 Coded slice of an IDR picture
                            return VideoFrameType.IFrame;
                        case 0x07: //7 Sequence parameter set SPS
                        case 0x08: //8 Picture parameter set PPS
                        case 0x0D: //13 Sequence parameter set extension
                            return VideoFrameType.DependentFrame;
                    }

                    // The first start code found decides the result, so any other type ends the
                    // scan with None instead of searching further.
                    Debug.WriteLine(string.Format("Unknown {0}",(int)startCode));
                    return VideoFrameType.None;
                }

                p++;
            }

            return VideoFrameType.None;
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
            GC.SuppressFinalize(this);
        }
    }
}
