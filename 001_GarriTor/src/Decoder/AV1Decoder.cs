/*
 * Wraps a native AV1 decoder behind the video decoder base class. Each input buffer goes to the
 * inherited Transform overload together with the native pointer. The native object is allocated
 * and constructed in the constructor and destroyed on Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace GarriTor.Decoder
{
	public class AV1Decoder : AVideoDecoderBase, global::System.IDisposable
	{
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool m_isDisposed;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private unsafe InternalAV1Decoder* pimpl;

		public unsafe AV1Decoder()
		{
			bool completed = false;
			InternalAV1Decoder* decoder;

			try
			{
				// If construction throws, the inner finally frees the 4-byte block, and the outer
				// finally disposes this partly built instance before the exception leaves.
				decoder = (InternalAV1Decoder*)NativeMethods.New(4U);
				bool constructed = false;

				try
				{
					if (decoder != null)
					{
						decoder = NativeMethods.InternalAV1DecoderConstructor(decoder);
					}

					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						NativeMethods.Delete(decoder, 4U);
					}
				}

				this.pimpl = decoder;
				completed = true;
			}
			finally
			{
				if (!completed)
				{
					((System.IDisposable)(this)).Dispose();
				}
			}
		}

		private void ReleaseOnce()
		{
			if (!(this.m_isDisposed))
			{
				this.ReleaseNative();

				this.m_isDisposed = true;
			}
		}

		private unsafe void ReleaseNative()
		{
			// A null pimpl, as after New returned null, skips native destruction.
			if (this.pimpl != null)
			{
				NativeMethods.InternalAV1DecoderDestructor(this.pimpl);
				NativeMethods.Delete(this.pimpl, 4U);
			}
		}

		public override unsafe GarriTor.CodecOperationStatus Transform(GarriTor.MediaBuffer<byte> inputBuffer)
		{
			// The native decoder is passed as its base decoder interface pointer, which is the
			// form the inherited Transform accepts.
			return this.Transform(((global::Decoder.IBaseVideoDecoder*)(this.pimpl)), inputBuffer);
		}

		public override GarriTor.VideoFrameType Predict(GarriTor.MediaBuffer<byte> inputBuffer)
		{
			// Every input is reported as an I frame, whatever its content.
			return GarriTor.VideoFrameType.I;
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseOnce();
				}
				finally
				{
					// Placed in a finally so the base cleanup runs even when releasing the native
					// decoder throws.
					base.Dispose();
				}
			}
			else
			{
				this.ReleaseNative();
			}
		}

		public override sealed void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
