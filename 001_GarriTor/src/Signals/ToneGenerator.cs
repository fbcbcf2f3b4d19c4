using System;

namespace GarriTor.Signals
{
	/// <summary>
	/// Generates the time varying multi-tone sinosoidal signals for telephony.
	/// </summary>
	public unsafe class ToneGenerator
		: global::System.IDisposable
	{
		#region (fields)
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		InternalToneGenerator* pimpl;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		bool m_isDisposed;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ToneGenerator"/> class.
		/// </summary>
		public ToneGenerator()
		{
			this.m_isDisposed = false;
			pimpl = (InternalToneGenerator*)NativeMethods.New(4u);
			global::Signals.ToneGenerator* generator = (global::Signals.ToneGenerator*)NativeMethods.New(40u);
			try
			{
				pimpl->__impl = generator != null ? NativeMethods.ToneGeneratorConstructor(generator) : null;
			}
			catch
			{
				NativeMethods.Delete(generator, 40u);
				throw;
			}
			GarriTor.DelegateInvocation.Invoke();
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
		
		void Cleanup()
		{
			global::Signals.ToneGenerator* pObj = pimpl->__impl;
			if (pObj != null)
			{
				NativeMethods.ToneGeneratorDestructor(pObj);
				NativeMethods.Delete(pObj, 40u);
			}
			pimpl->__impl = null;
			NativeMethods.Delete(pimpl, 4u);
		}
		#endregion
		
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool Init()
		{
			return pimpl->__impl->Init();
		}
		
		/// <summary>
		/// Gets or sets the sample frequency of the generated signal in Hz.
		/// </summary>
		public System.Int32 SampleFrequency
		{
			set
			{
				pimpl->__impl->setSampleFrequency(unchecked((uint)value));
			}
			get
			{
				unchecked
				{
					return (int)pimpl->__impl->getSampleFrequency();
				}
			}
		}
		
		/// <summary>
		/// Gets the size of each generate buffer sample , always 16 bits.
		/// </summary>
		/// <value>
		/// 	Either 8 or 16.
		/// </value>
		public System.Int32 BitsPerSample
		{
			get
			{
				unchecked
				{
					return (int)pimpl->__impl->getBitsPerSample();
				}
			}
		}
		
		/// <summary>
		/// Gets the number of audio channels.
		/// </summary>
		/// <value>
		/// 	Always 1.
		/// </value>
		public System.Int32 Channels
		{
			get
			{
				return 1;
			}
		}
		
		/// <summary>
		/// Generates the specified frequency.
		/// </summary>
		/// <param name="frequency">The frequency.</param>
		/// <param name="duration">The duration.</param>
		/// <param name="volume">The volume.</param>
		/// <param name="phase">The phase.</param>
		/// <returns></returns>
		public byte[] Generate(System.UInt32 frequency, System.UInt32 duration, System.UInt32 volume, System.Int32 phase)
		{
			unchecked
			{
				Network.RawPacket* result = pimpl->__impl->Generate(frequency, duration, volume, phase);
				if (result == null)
					return null;

				byte[] data;
				System.UInt32 readSize = result->SavedSize;
				if (readSize == 0)
				{
					NativeMethods.RawPacketDestructor(result);
					NativeMethods.Delete(result, 104u);
					return null;
				}
				data = new System.Byte[(System.Int32)readSize];
				unchecked
				{
					global::System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(result->Bytes), data, 0, (System.Int32)result->SavedSize);
				}
				NativeMethods.RawPacketDestructor(result);
				NativeMethods.Delete(result, 104u);
				return data;
			}
		}
		
		/// <summary>
		/// Generates the specified frequency.
		/// </summary>
		/// <param name="frequency">The frequency.</param>
		/// <param name="duration">The duration.</param>
		/// <param name="volume">The volume.</param>
		/// <returns></returns>
		public byte[] Generate(System.UInt32 frequency, System.UInt32 duration, System.UInt32 volume)
		{
			unchecked
			{
				Network.RawPacket* result = pimpl->__impl->Generate(frequency, duration, volume, 0);
				if (result == null)
					return null;

				byte[] data;
				System.UInt32 readSize = result->SavedSize;
				if (readSize == 0)
				{
					NativeMethods.RawPacketDestructor(result);
					NativeMethods.Delete(result, 104u);
					return null;
				}
				data = new System.Byte[(System.Int32)readSize];
				unchecked
				{
					global::System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(result->Bytes), data, 0, (System.Int32)result->SavedSize);
				}
				NativeMethods.RawPacketDestructor(result);
				NativeMethods.Delete(result, 104u);
				return data;
			}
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
				this.DisposeImpl();
			}
			else
			{
				Cleanup();
			}
		}
		
		/// <summary>
		/// Releases unmanaged and managed resources
		/// </summary>
		public void Dispose()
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
