using System;

namespace GarriTor.Rtp
{
	public unsafe partial class SRtpSession
	{
		// libsrtp writes its trailer behind the packet: up to SRTP_MAX_TRAILER_LEN bytes, and the SRTCP index besides.
		const int MaxTrailerLength = 16 + 128 + 4;
		
		/// <summary>
		/// Adds the stream to the SRTP session, with libsrtp's default policy for SRTP and SRTCP.
		/// </summary>
		/// <param name="streamConfiguration">Stream configuration information.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode AddStream(SRtpStreamConfiguration streamConfiguration)
		{
			srtp_policy_t policy = default(srtp_policy_t);
			NativeMethods.srtp_crypto_policy_set_rtp_default(&policy.rtp);
			NativeMethods.srtp_crypto_policy_set_rtcp_default(&policy.rtcp);
			policy.ssrc.type = srtp_ssrc_type_t.ssrc_specific;
			policy.ssrc.value = streamConfiguration.Ssrc;
			// libsrtp takes the master key followed by the master salt
			byte[] key = new byte[policy.rtp.cipher_key_len];
			Buffer.BlockCopy(streamConfiguration.MasterKey, 0, key, 0, streamConfiguration.MasterKey.Length);
			Buffer.BlockCopy(streamConfiguration.MasterSalt, 0, key, streamConfiguration.MasterKey.Length, streamConfiguration.MasterSalt.Length);
			fixed (byte* pKey = key)
			{
				policy.key = pKey;
				return NativeMethods.srtp_add_stream(pimpl->__impl, &policy);
			}
		}
		
		/// <summary>
		/// Protects the RTP or RTCP packet using SRTP; on success data holds the protected packet.
		/// </summary>
		/// <param name="data">The packet to be protected.</param>
		/// <param name="isRtcp"><c>true</c> for an RTCP packet.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode Protect(ref OffsetBuffer<byte> data, bool isRtcp)
		{
			return Transform(ref data, isRtcp, true);
		}
		
		/// <summary>
		/// Unprotects the SRTP or SRTCP packet; on success data holds the plain packet.
		/// </summary>
		/// <param name="data">The packet recieved from the network.</param>
		/// <param name="isRtcp"><c>true</c> for an RTCP packet.</param>
		/// <returns></returns>
		public virtual SRtpStatusCode UnProtect(ref OffsetBuffer<byte> data, bool isRtcp)
		{
			return Transform(ref data, isRtcp, false);
		}
		
		SRtpStatusCode Transform(ref OffsetBuffer<byte> data, bool isRtcp, bool protect)
		{
			byte[] packet = new byte[data.Count + (protect ? MaxTrailerLength : 0)];
			Buffer.BlockCopy(data.Array, data.Offset, packet, 0, data.Count);
			int length = data.Count;
			SRtpStatusCode status;
			fixed (byte* p = packet)
			{
				srtp_ctx_t* session = pimpl->__impl;
				if (protect)
				{
					status = isRtcp ? NativeMethods.srtp_protect_rtcp(session, p, &length) : NativeMethods.srtp_protect(session, p, &length);
				}
				else
				{
					status = isRtcp ? NativeMethods.srtp_unprotect_rtcp(session, p, &length) : NativeMethods.srtp_unprotect(session, p, &length);
				}
			}
			if (status == SRtpStatusCode.None)
			{
				Array.Resize(ref packet, length);
				data = new OffsetBuffer<byte>(packet);
			}
			return status;
		}
	}
}
