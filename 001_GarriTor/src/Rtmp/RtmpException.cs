namespace GarriTor.Rtmp
{
	/// <summary>
	/// The exception thrown when the RTMP publisher is used wrongly.
	/// </summary>
	public class RtmpException
		: global::System.Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RtmpException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public RtmpException(string message)
			: base(message)
		{
		}
	}
}
