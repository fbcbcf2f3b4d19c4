using System;

namespace GarriTor.Rtp
{
	/// <summary>
	/// The Secure RTP(SRTP) framework consists of a media plane and a key-managment plane.
	/// The media plane includes encryption and message authentication functions that
	/// are applied to RTP and RTCP packets, and a set of cryptographic operations they employ.
	/// </summary>
	public unsafe partial class SRtpSession
		: ISRtpSession, global::System.IDisposable
	{
		#region static fields
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		static object initLockObject = new global::System.Object();
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		static bool isKernelInitialized = false;
		#endregion
		
		#region (fields)
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		bool m_isDisposed;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		InternalSRTPSession* pimpl;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		bool isInitialized;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		long instanceCount;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SRtpSession"/> class.
		/// </summary>
		public SRtpSession()
		{
			this.instanceCount = 0L;
			lock (initLockObject)
			{
				this.m_isDisposed = false;
				this.isInitialized = false;
				InternalSRTPSession* session = (InternalSRTPSession*)NativeMethods.New(4u);
				if (session != null)
				{
					session->__impl = null;
				}
				this.pimpl = session;
				if (!(SRtpSession.isKernelInitialized))
				{
					NativeMethods.srtp_init();
					SRtpSession.isKernelInitialized = true;
				}
				this.Init();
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
		
		void Cleanup()
		{
			lock (initLockObject)
			{
				NativeMethods.srtp_dealloc(pimpl->__impl);
				NativeMethods.Delete(pimpl, 4u);
			}
		}
		#endregion
		
		/// <summary>
		/// Remove the stream from the SRTP session.
		/// </summary>
		/// <param name="streamConfiguration">Stream configuration information.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode RemoveStream(SRtpStreamConfiguration streamConfiguration)
		{
			unchecked
			{
				System.UInt32 ssrc = (System.UInt32)System.Net.IPAddress.HostToNetworkOrder((int)streamConfiguration.Ssrc); // libsrtp takes it in network byte order
				return NativeMethods.srtp_remove_stream(pimpl->__impl, ssrc);
			}
		}
		
		/// <summary>
		/// Protects the RTCP packet using SRTP.
		/// </summary>
		/// <param name="inputRaw">The RTCP packet to be protected using SRTP.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode Protect(ref RtcpCompoundPacket inputRaw)
		{
			RtcpCompoundPacket localResult;
			SRtpStatusCode status;
			OffsetBuffer<byte> buffer = inputRaw.ToOffsetBuffer();
			status = Protect(ref buffer, true);
			if (status == SRtpStatusCode.None)
			{
				localResult = new RtcpCompoundPacket();
				inputRaw = localResult;
				System.UInt32 iRead = 0;
				localResult.ParseData(buffer.Array, ref iRead);
			}
			return status;
		}
		
		/// <summary>
		/// Protects the RTP packet using SRTP.
		/// </summary>
		/// <param name="inputRaw">The RTP packet to be protected using SRTP.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode Protect(ref RtpPacket inputRaw)
		{
			SRtpStatusCode status;
			OffsetBuffer<byte> buffer = inputRaw.ToOffsetBuffer();
			status = Protect(ref buffer, false);
			if (status == SRtpStatusCode.None)
			{
				inputRaw = new RtpPacket(buffer);
			}
			return status;
		}
		
		/// <summary>
		/// Packet recieved from the network is decrypted using this function.
		/// </summary>
		/// <param name="inputRaw">The RTCP packet to be unprotected using SRTP.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode UnProtect(ref RtcpCompoundPacket inputRaw)
		{
			RtcpCompoundPacket localResult;
			SRtpStatusCode status;
			OffsetBuffer<byte> buffer = inputRaw.ToOffsetBuffer();
			status = UnProtect(ref buffer, true);
			if (status == SRtpStatusCode.None)
			{
				localResult = new RtcpCompoundPacket();
				inputRaw = localResult;
				System.UInt32 iRead = 0;
				localResult.ParseData(buffer.Array, ref iRead);
			}
			return status;
		}
		
		/// <summary>
		/// Packet recieved from the network is decrypted using this function.
		/// </summary>
		/// <param name="inputRaw">The RTP packet to be unprotected using SRTP.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode UnProtect(ref RtpPacket inputRaw)
		{
			SRtpStatusCode status;
			OffsetBuffer<byte> buffer = inputRaw.ToOffsetBuffer();
			status = UnProtect(ref buffer, false);
			if (status == SRtpStatusCode.None)
			{
				inputRaw = new RtpPacket(buffer);
			}
			return status;
		}
		
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		bool Init()
		{
			lock (initLockObject)
			{
				if (NativeMethods.srtp_create(&(pimpl->__impl), 0) != SRtpStatusCode.None)
				{
					return false;
				}
				isInitialized = true;
			}
			return true;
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
