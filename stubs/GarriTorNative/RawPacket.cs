// Stand-in for the native packet (Network::RawPacket): coded or PCM bytes in unmanaged memory with
// their times in seconds. Each file names its members differently; one field each, the other names
// are properties over it.
using System;
using System.Runtime.InteropServices;

namespace Network
{
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct RawPacket
    {
        public byte* _data;
        public uint _length;
        public double _pts;
        public double _duration;
        public bool IsKeyFrame;

        public int Count { get { return (int)_length; } }
        public uint SavedSize { get { return _length; } }
        public int length { get { return (int)_length; } }

        public byte* Data_ { get { return _data; } }
        public byte* Bytes { get { return _data; } }
        public byte* raw_buffer { get { return _data; } }

        /// <summary>
        /// Makes the raw block an empty packet.
        /// </summary>
        public static RawPacket* Construct(RawPacket* p)
        {
            *p = default(RawPacket);
            return p;
        }

        /// <summary>
        /// A packet from the allocator holding a copy of data; the caller frees it as the managed
        /// files do (destructor, then delete).
        /// </summary>
        public static RawPacket* Create(byte[] data, double pts, double duration, bool keyFrame)
        {
            RawPacket* p = Construct((RawPacket*)NativeMethods.New((uint)sizeof(RawPacket)));
            fixed (byte* d = data)
                p->AddData((sbyte*)d, (uint)data.Length);
            p->_pts = pts;
            p->_duration = duration;
            p->IsKeyFrame = keyFrame;
            return p;
        }

        /// <summary>
        /// Appends count bytes.
        /// </summary>
        public void AddData(sbyte* data, uint count)
        {
            if (count == 0)
                return;

            IntPtr grown = _data == null
                ? Marshal.AllocHGlobal(new IntPtr(_length + count))
                : Marshal.ReAllocHGlobal(new IntPtr(_data), new IntPtr(_length + count));
            Buffer.MemoryCopy(data, (byte*)grown + _length, count, count);
            _data = (byte*)grown;
            _length += count;
        }

        /// <summary>
        /// Frees the data and leaves the packet empty.
        /// </summary>
        public void Dispose()
        {
            if (_data != null)
                Marshal.FreeHGlobal(new IntPtr(_data));
            _data = null;
            _length = 0;
        }

        public void Clear()
        {
            Dispose();
        }
    }
}

internal static unsafe partial class NativeMethods
{
    public static void RawPacketDestructor(Network.RawPacket* p)
    {
        p->Dispose();
    }
}
