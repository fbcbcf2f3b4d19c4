using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GarriTor.Helpers;

namespace GarriTor
{
    /// <summary>
    /// One call into a native audio engine: data and its length (null asks for what the engine still
    /// holds), and the next packet, or null when none is due.
    /// </summary>
    internal unsafe delegate global::Network.RawPacket* AudioPacketSource(byte* data, uint length);

    /// <summary>
    /// Takes the packets of the native audio engines into managed buffers.
    /// </summary>
    internal static unsafe class AudioPackets
    {
        /// <summary>
        /// Hands the input to the engine and queues every packet it yields, each a key frame with the
        /// engine's times, as MP3Encoder.Transform does: Error when the first call yields no packet,
        /// else Success.
        /// </summary>
        internal static CodecOperationStatus Drain(MediaBuffer<byte> inputBuffer, AudioPacketSource engine, MediaBufferCollection<MediaBuffer<byte>> queue)
        {
            Stopwatch stopWatch = Stopwatch.StartNew();
            CodecOperationStatus status = CodecOperationStatus.Error;
            byte* data = (byte*)inputBuffer.Buffer.Pin().ToPointer();

            try
            {
                for (global::Network.RawPacket* packet = engine(data, (uint)inputBuffer.Buffer.Count); packet != null; packet = engine(null, 0))
                {
                    double pts = packet->_pts;
                    double duration = packet->_duration;
                    MediaBuffer<byte> output = new MediaBuffer<byte>(Take(packet), pts.SecondsToTimeSpanAccurate(), duration.SecondsToTimeSpanAccurate());
                    output.IsKeyFrame = true;
                    output.ProcessingTime = stopWatch.Elapsed;
                    queue.Add(output);
                    status = CodecOperationStatus.Success;
                }
            }
            finally
            {
                inputBuffer.Buffer.Unpin();
            }

            return status;
        }

        /// <summary>
        /// Copies the packet's data out, then destroys and frees the packet; null gives null.
        /// </summary>
        internal static byte[] Take(global::Network.RawPacket* packet)
        {
            if (packet == null)
                return null;

            byte[] data = new byte[packet->_length];
            Marshal.Copy(new IntPtr(packet->_data), data, 0, data.Length);
            NativeMethods.RawPacketDestructor(packet);
            NativeMethods.Delete(packet, 104u);
            return data;
        }
    }
}
