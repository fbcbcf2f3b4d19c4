using System;
using System.Runtime.InteropServices;

namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// Count elements of an array from Offset on. The indexer counts from Offset, and Pin gives the
    /// address of the element at Offset until Unpin.
    /// </summary>
    public class OffsetBuffer<T>
    {
        private GCHandle handle;

        public OffsetBuffer(T[] array)
            : this(array, 0, array.Length)
        {
        }

        public OffsetBuffer(T[] array, int offset, int count)
        {
            Array = array;
            Offset = offset;
            Count = count;
        }

        public T[] Array { get; private set; }

        public int Offset { get; private set; }

        public int Count { get; private set; }

        public T this[int index]
        {
            get { return Array[Offset + index]; }
        }

        public IntPtr Pin()
        {
            handle = GCHandle.Alloc(Array, GCHandleType.Pinned);
            return Marshal.UnsafeAddrOfPinnedArrayElement(Array, Offset);
        }

        public void Unpin()
        {
            handle.Free();
        }
    }
}
