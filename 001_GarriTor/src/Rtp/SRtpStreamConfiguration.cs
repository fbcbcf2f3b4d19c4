namespace GarriTor.Rtp
{
	/// <summary>
	/// A stream of an SRTP session: its SSRC and master key, used with libsrtp's default policy
	/// (AES-CM 128 with HMAC-SHA1-80) for both SRTP and SRTCP.
	/// </summary>
	public class SRtpStreamConfiguration
	{
		/// <summary>
		/// The synchronization source of the stream, as in the RTP header.
		/// </summary>
		public uint Ssrc { get; set; }
		
		/// <summary>
		/// The master key (16 bytes).
		/// </summary>
		public byte[] MasterKey { get; set; }
		
		/// <summary>
		/// The master salt (14 bytes).
		/// </summary>
		public byte[] MasterSalt { get; set; }
	}
}
