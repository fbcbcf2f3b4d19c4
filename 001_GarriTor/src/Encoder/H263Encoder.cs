/*
 * Wraps a 488-byte native encoder behind the APVideoEncoderBase interface. The constructor builds
 * the native object, sets its frame type to INTRA and marks the base as H263. If anything throws
 * before constructed is set, base.Dispose(true) runs on the way out. Transform passes each buffer
 * to the base class together with the native pointer, viewed as the base encoder interface. Both
 * dispose paths end in base.Dispose with the matching flag.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;
using System.Text;
using Encoder;
using Video.Common;

namespace GarriTor.Encoder
{
    public partial class H263Encoder : APVideoEncoderBase
	{
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private unsafe global::Encoder.H263Encoder* encoder;

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool m_isDisposed;

		public unsafe H263Encoder()
		{
			m_isDisposed = false;
			bool constructed = false;
			try
			{
				global::Encoder.H263Encoder* memory = (global::Encoder.H263Encoder*)NativeMethods.New(488u);
				try
				{
					encoder = memory != null ? memory->Construct() : null;
				}
				catch
				{
					// The encoder field was never assigned when the native constructor throws, so
					// the raw block is freed here before rethrowing.
					NativeMethods.Delete(memory, 488u);
					throw;
				}
				encoder->SetFrameType(global::Encoder.H263Encoder.FrameTypes.INTRA);
				GarriTor.DelegateInvocation.Invoke();
				base.Codec = Codec.H263;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}


		private void DisposeImpl()
		{
			if (!m_isDisposed)
			{
				ReleaseNative();
				m_isDisposed = true;
			}
		}

        public override GarriTor.CodecOperationStatus Transform(GarriTor.MediaBuffer<Byte> inputBuffer)
        {
            unsafe
            {
                return Transform((global::Encoder.IBaseVideoEncoder*)encoder, inputBuffer);
            }
        }

		/// <summary>
		/// Returns null: this encoder supplies no decoder configuration data.
		/// </summary>
		public override MediaBuffer<byte> GetDecoderConfigurationInfo()
		{
			return null;
		}
		
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeImpl();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
    }
}
