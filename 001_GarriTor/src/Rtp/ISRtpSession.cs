namespace GarriTor.Rtp
{
	/// <summary>
	/// A Secure RTP session.
	/// </summary>
	internal interface ISRtpSession
	{
	}
}
