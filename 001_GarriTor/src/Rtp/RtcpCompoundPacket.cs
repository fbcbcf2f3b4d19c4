using System;
using System.Collections.Generic;

namespace GarriTor.Rtp
{
	/// <summary>
	/// An RTCP compound packet: the RTCP packets it holds, one after another.
	/// </summary>
	public class RtcpCompoundPacket
	{
		// The RTCP packets, each with its header.
		readonly List<byte[]> packets = new List<byte[]>();
		
		/// <summary>
		/// Splits the data from <paramref name="read"/> on by the length fields of the packet headers and adds the packets.
		/// </summary>
		/// <param name="data">The compound packet.</param>
		/// <param name="read">Where to start; on return, the end of the data.</param>
		public void ParseData(byte[] data, ref uint read)
		{
			while (read < data.Length)
			{
				// Behind SRTCP all but the first header is ciphertext: bytes the length fields do not fit stay one piece,
				// so ToOffsetBuffer gives back what was parsed.
				int left = data.Length - (int)read;
				int length = left < 4 ? left : Math.Min((data[read + 2] << 8 | data[read + 3]) + 1 << 2, left);
				byte[] packet = new byte[length];
				Buffer.BlockCopy(data, (int)read, packet, 0, length);
				packets.Add(packet);
				read += (uint)length;
			}
		}
		
		/// <summary>
		/// Gets the bytes of the compound packet.
		/// </summary>
		public OffsetBuffer<byte> ToOffsetBuffer()
		{
			List<byte> data = new List<byte>();
			foreach (byte[] packet in packets)
			{
				data.AddRange(packet);
			}
			return new OffsetBuffer<byte>(data.ToArray());
		}
	}
}
