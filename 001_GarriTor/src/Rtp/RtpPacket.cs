using System;

namespace GarriTor.Rtp
{
	/// <summary>
	/// An RTP packet (RFC 3550): the header, with its CSRC list and extension kept as they came, and the payload.
	/// </summary>
	public class RtpPacket
	{
		byte[] header;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RtpPacket"/> class from the bytes of a packet.
		/// </summary>
		/// <param name="buffer">The packet.</param>
		public RtpPacket(OffsetBuffer<byte> buffer)
		{
			int headerLength = 12 + 4 * (buffer[0] & 0x0F);
			if ((buffer[0] & 0x10) != 0)
			{
				headerLength += 4 + 4 * (buffer[headerLength + 2] << 8 | buffer[headerLength + 3]);
			}
			header = new byte[headerLength];
			Buffer.BlockCopy(buffer.Array, buffer.Offset, header, 0, headerLength);
			Payload = new byte[buffer.Count - headerLength];
			Buffer.BlockCopy(buffer.Array, buffer.Offset + headerLength, Payload, 0, Payload.Length);
		}
		
		/// <summary>
		/// Gets the payload (with any padding; behind SRTP, the encrypted payload and the trailer).
		/// </summary>
		public byte[] Payload { get; }
		
		/// <summary>
		/// Gets the bytes of the packet.
		/// </summary>
		public OffsetBuffer<byte> ToOffsetBuffer()
		{
			byte[] data = new byte[header.Length + Payload.Length];
			header.CopyTo(data, 0);
			Payload.CopyTo(data, header.Length);
			return new OffsetBuffer<byte>(data);
		}
	}
}
