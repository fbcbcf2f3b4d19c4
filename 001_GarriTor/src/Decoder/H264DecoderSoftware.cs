/*
 * Software H.264 engine used by the high-level decoder when acceleration is not chosen. Its
 * constructor allocates a native holder block and clears its decoder slot. It then builds the
 * native decoder inside a raw 160-byte allocation and stores it in that slot. Each allocation is
 * released again if the step that fills it throws. Predict classifies a buffer by the NAL unit
 * type after its first start code, using the same scan as the accelerated engine. Disposal follows
 * the shared pattern of a flag-guarded managed path plus unmanaged cleanup for the finalizer.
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
	internal unsafe partial class H264DecoderSoftware : AVideoDecoderBase, IDisposable
	{
        private bool m_isDisposed;
        private InternalH264* pimpl;

	    public H264DecoderSoftware()
		{
			m_isDisposed = false;
            try
            {
                // A native holder for the decoder pointer. It is zeroed before use, so the slot
                // reads null until a decoder is stored in it.
                InternalH264* pimplTemp = (InternalH264*)NativeMethods.New((uint)sizeof(InternalH264));
                try
                {
                    if (pimplTemp != null)
                    {
                        pimplTemp->decoder = null;
                    }
                }
                catch
                {
                    // Only the holder's own allocation is undone here; pimpl has not been set yet,
                    // so the outer handler's Dispose does not reach it.
                    NativeMethods.Delete(pimplTemp, (uint)sizeof(InternalH264));
                    throw;
                }
                // pimpl is assigned only after the holder is prepared, so a failure above leaves
                // the field null.
                pimpl = pimplTemp;
                var memory = (global::Decoder.H264Decoder*)NativeMethods.New(160u);
                try
                {
                    pimpl->decoder = memory != null ? NativeMethods.ConstructH264Decoder(memory) : null;
                }
                catch
                {
                    NativeMethods.Delete(memory, 160u);
                    throw;
                }

                // Here DelegateInvocation.Invoke runs last, after both native blocks exist.
                DelegateInvocation.Invoke();
            }
            catch
            {
                // Any failure in the steps above disposes the object before the exception
                // propagates.
                this.Dispose();
                throw;
            }
        }

        ~H264DecoderSoftware()
        {
            Dispose(false);
        }

        private void DisposeManaged()
        {
            // The flag stops a second Dispose call from repeating the unmanaged cleanup.
            if (!m_isDisposed)
            {
                DisposeUnmanaged();
                m_isDisposed = true;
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

        public override VideoFrameType Predict(MediaBuffer<byte> inputBuffer)
        {
            // Buffers of four bytes or fewer are too short for a start code and header byte, so
            // they give None.
            if (inputBuffer.Buffer.Count <= 4)
            {
                return VideoFrameType.None;
            }

            int p = 0;
            // Start codes are looked for only at offsets 0 to 20, and p < Count - 4 keeps p + 3 in
            // range. A six-byte buffer, for instance, is checked at p = 0 and p = 1 only.
            while (p <= 20 && p < inputBuffer.Buffer.Count - 4)
            {
                if (inputBuffer.Buffer[p] == 0x00 && inputBuffer.Buffer[p + 1] == 0x00 &&
                    inputBuffer.Buffer[p + 2] == 0x01)
                {
                    // Example: 00 00 01 41 matches at p = 0, and 0x41 & 0x1F = 1 gives
                    // PredictedFrame.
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

                    // The first start code decides; an unlisted type such as 6 returns None
                    // without looking further.
                    Debug.WriteLine(string.Format("Unknown {0}", (int)startCode));
                    return VideoFrameType.None;
                }

                p++;
            }

            return VideoFrameType.None;
        }
    }
}
