/*
 * Wraps one natively allocated decoder object and classifies incoming buffers by picture type. The
 * constructor takes 152 bytes from NativeMethods.New and runs the native constructor on them. If
 * any later step throws, the half-built wrapper is disposed before the exception leaves. Predict
 * reads only the managed buffer and never touches the native object. Dispose(true) releases native
 * state once, guarded by m_isDisposed, and then always reaches base.Dispose, while the finalizer
 * calls ReleaseNative directly.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using Decoder;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;

namespace GarriTor.Decoder
{
    public partial class H263Decoder : AVideoDecoderBase, IDisposable
	{
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private unsafe global::Decoder.H263Decoder* decoder;

		[EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_isDisposed;

		public unsafe H263Decoder()
		{
			m_isDisposed = false;
			bool constructed = false;
			try
			{
				global::Decoder.H263Decoder* memory = (global::Decoder.H263Decoder*)NativeMethods.New(152u);
				try
				{
					decoder = memory != null ? memory->Construct() : null;
				}
				catch
				{
					// When the native constructor throws, decoder was never assigned, so the raw
					// block is freed here before rethrowing.
					NativeMethods.Delete(memory, 152u);
					throw;
				}
				GarriTor.DelegateInvocation.Invoke();
				constructed = true;
			}
			finally
			{
				// Runs only while an exception is propagating; Dispose also suppresses
				// finalization, so the failed object is not finalized later.
				if (!constructed)
				{
					Dispose();
				}
			}
		}

		~H263Decoder()
		{
			Dispose(false);
		}

		private void DisposeImpl()
		{
			if (!m_isDisposed)
			{
				ReleaseNative();
				m_isDisposed = true;
			}
		}

        public override VideoFrameType Predict(MediaBuffer<Byte> inputBuffer)
        {
			int startIndex;
			// Scans start positions 0 to 20 at most, and never past Count - 5, so index startIndex
			// + 4 stays inside the buffer; with Count 100 the break stops the loop after position
			// 20.
			for (startIndex = 0; startIndex < (inputBuffer.Buffer.Count - 4); ++startIndex)
            {
				if (startIndex > 20)
				{
					break;
				}
				// A match is two zero bytes followed by a byte whose top bit is set, such as 00 00
				// 80 at positions 0 to 2.
				if (inputBuffer.Buffer[startIndex] == 0 && inputBuffer.Buffer[startIndex + 1] == 0 && (inputBuffer.Buffer[startIndex + 2] & 128) != 0)
                {
                    // PTYPE bit 9, the picture coding type: set (INTER) gives Inter, clear (INTRA)
                    // gives Header; buffers of 4 bytes or fewer always give None.
                    int pictureType = inputBuffer.Buffer[startIndex + 4] & 2;
                    if ((pictureType != 0))
					{
						if (pictureType == 2)
							return VideoFrameType.Inter;
						else
							return VideoFrameType.None;
					}
                    else
                    {
                        return VideoFrameType.Header;
                    }
                }
            }
            return VideoFrameType.None;
        }
		
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeImpl();
				}
				finally
				{
					// The finally makes base.Dispose run even when releasing the native object
					// throws.
					base.Dispose();
				}
			}
			else
			{
				ReleaseNative();
			}
		}

        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
}
