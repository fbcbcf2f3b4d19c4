/*
 * Wraps a native VC1 encoder: the constructor allocates a 160-byte native block, runs the native
 * constructor on it, then turns on RGB input and sets the base codec to VC1. Transform passes the
 * native encoder, seen through its base encoder interface, to the base class's Transform. Disposal
 * runs Cleanup first and then the base class's disposal.
 */
namespace GarriTor.Encoder
{
	/// <summary>
	/// Represents VC1 video encoder.
	/// </summary>
	public unsafe partial class VC1Encoder
		: global::GarriTor.APVideoEncoderBase
	{
		#region (fields)
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		global::Encoder.VC1Encoder* encoder;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		bool m_isDisposed;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VC1Encoder"/> class.
		/// </summary>
		public VC1Encoder()
		{
			try
			{
				// If New returns null, encoder stays null and no native constructor runs.
				global::Encoder.VC1Encoder* memory = (global::Encoder.VC1Encoder*)NativeMethods.New(160u);
				try
				{
					this.encoder = memory != null ? NativeMethods.VC1EncoderConstructor(memory) : null;
				}
				catch
				{
					// The raw block is freed only when the native constructor throws, and then the
					// exception is rethrown.
					NativeMethods.Delete(memory, 160u);
					throw;
				}
				this.useRGB = true;
				base.Codec = GarriTor.Codec.VC1;
				GarriTor.DelegateInvocation.Invoke();
			}
			catch
			{
				// Any failure during construction releases base-class resources before the
				// exception propagates.
				base.Dispose(true);
				throw;
			}
		}
		
		#region (private methods)
		void DisposeImpl()
		{
			// The flag makes repeated Dispose calls run Cleanup once.
			if (!m_isDisposed)
			{
				Cleanup();
				m_isDisposed = true;
			}
		}
		#endregion
		
		/// <inheritdoc />.
		public override GarriTor.CodecOperationStatus Transform(GarriTor.MediaBuffer<global::System.Byte> inputBuffer)
		{
			return Transform((global::Encoder.IBaseVideoEncoder*)encoder, inputBuffer);
		}
		#region IDisposable (template)
		
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeImpl();
				}
				finally
				{
					// Base disposal runs even when Cleanup throws.
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					Cleanup();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		#endregion
	}
}
