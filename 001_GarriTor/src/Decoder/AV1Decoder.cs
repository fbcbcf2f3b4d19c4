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
			bool local2 = false;
			InternalAV1Decoder* local1;

			try
			{
				// A 4-byte native block is allocated and constructed in place; a failed
				// constructor frees the block with the same size.
				local1 = ((InternalAV1Decoder*)(NativeMethods.New(4U)));
				bool local3 = false;

				try
				{
					if (local1 != null)
					{
						local1 = NativeMethods.InternalAV1DecoderConstructor(local1);
					}

					local3 = true;
				}
				finally
				{
					if (!local3)
					{
						NativeMethods.Delete(((void *)((InternalAV1Decoder*)(local1))), 4U);
					}
				}

				this.pimpl = local1;
				local2 = true;
			}
			finally
			{
				// If construction fails, the object disposes itself so nothing allocated so far is
				// left behind.
				if (!local2)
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
			// Unlike the other wrappers this leaves pimpl unchanged, so only the disposed flag in
			// ReleaseOnce prevents a second free.
			InternalAV1Decoder* local1 = this.pimpl;

			if (local1 != null)
			{
				NativeMethods.InternalAV1DecoderDestructor(local1);
				NativeMethods.Delete(((void *)((InternalAV1Decoder*)(local1))), 4U);
			}
		}

		public override unsafe GarriTor.CodecOperationStatus Transform(GarriTor.MediaBuffer<byte> inputBuffer)
		{
			return this.Transform(((global::Decoder.IBaseVideoDecoder*)(this.pimpl)), inputBuffer);
		}

		public override GarriTor.VideoFrameType Predict(GarriTor.MediaBuffer<byte> inputBuffer)
		{
			// Every input is reported as frame type 1, whatever its content.
			return ((GarriTor.VideoFrameType)(1));
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					this.ReleaseOnce();
				}
				finally
				{
					// The base class is disposed even when releasing the native decoder throws.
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
