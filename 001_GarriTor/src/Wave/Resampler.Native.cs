/*
 * Passes a byte buffer through the native resampler and copies the result into a new managed
 * buffer, then releases the native result packet.
 */
using System;
using System.Runtime.InteropServices;

namespace GarriTor.Wave
{
    public partial class Resampler
    {
        /// <summary>
        /// Returns null before a successful Init or when the native resampler yields no samples.
        /// </summary>
        private unsafe OffsetBuffer<byte> Resample(OffsetBuffer<byte> buffer)
        {
            if (!isInitialized)
            {
                return null;
            }
            global::Network.RawPacket* resampled = resampler->Resample((byte*)buffer.Pin().ToPointer(), (uint)buffer.Count);
            buffer.Unpin();
            if (resampled == null)
            {
                return null;
            }
            byte[] data = new byte[resampled->Count];
            // The samples are copied into a managed array so the native packet can be disposed and
            // freed before returning.
            Marshal.Copy(new IntPtr(resampled->Data_), data, 0, data.Length);
            resampled->Dispose();
            NativeMethods.Delete(resampled, 104u);
            return new OffsetBuffer<byte>(data);
        }
    }
}
