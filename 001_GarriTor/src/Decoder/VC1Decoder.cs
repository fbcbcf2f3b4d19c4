using System;

namespace GarriTor.Decoder
{
	/// <summary>
	/// VC1Decoder.
	/// </summary>
	public unsafe partial class VC1Decoder
		: global::GarriTor.AVideoDecoderBase, global::System.IDisposable
	{
		#region (fields)
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		global::Decoder.VC1Decoder* decoder;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		bool m_isDisposed;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VC1Decoder"/> class.
		/// </summary>
		public VC1Decoder()
		{
			try
			{
				global::Decoder.VC1Decoder* memory = (global::Decoder.VC1Decoder*)NativeMethods.New(152u);
				try
				{
					this.decoder = memory != null ? NativeMethods.VC1DecoderConstructor(memory) : null;
				}
				catch
				{
					NativeMethods.Delete(memory, 152u);
					throw;
				}
				GarriTor.DelegateInvocation.Invoke();
			}
			catch
			{
				this.Dispose();
				throw;
			}
		}
		
		#region (private methods)
		void DisposeImpl()
		{
			if (!m_isDisposed)
			{
				Cleanup();
				m_isDisposed = true;
			}
		}
		#endregion
		
		/// <summary>
		/// To determine the type of frame before decoding.
		/// </summary>
		/// <param name="inputBuffer">Input buffer.</param>
		/// <returns>
		///     VideoFrameType.
		/// </returns>
		public unsafe override global::GarriTor.VideoFrameType Predict(global::GarriTor.MediaBuffer<global::System.Byte> inputBuffer)
		{
			return VideoFrameType.Video_Frame_Intra;
		}
		#region IDisposable (template)
		
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeImpl();
				}
				finally
				{
					base.Dispose();
				}
			}
			else
			{
				Cleanup();
			}
		}
		
		/// <summary>
		/// Releases unmanaged and managed resources
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			
			// This object will be cleaned up by the Dispose method. 
			// Therefore, you should call GC.SupressFinalize to 
			// take this object off the finalization queue 
			// and prevent finalization code for this object 
			// from executing a second time.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
