// Stand-in for the native half's memory management: the allocator NativeMethods.New/Delete, and
// GCHandles through which a stand-in struct reaches its managed engine.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The one allocator. Blocks are zeroed and never smaller than MinimumSize, because the sizes the
/// managed files pass are those of the 32-bit native structs: every stand-in struct fits in MinimumSize.
/// </summary>
internal static unsafe class NativeBlock
{
    public const int MinimumSize = 1024;

    public static void* Alloc(long size)
    {
        long n = Math.Max(size, MinimumSize);
        byte* p = (byte*)Marshal.AllocHGlobal(new IntPtr(n));
        for (long i = 0; i < n; i++)
            p[i] = 0;
        return p;
    }

    public static void Free(void* p)
    {
        Marshal.FreeHGlobal(new IntPtr(p));
    }
}

/// <summary>
/// A managed object kept alive for a native struct, which holds it as an IntPtr.
/// </summary>
internal static class NativeHandle
{
    public static IntPtr Alloc(object o)
    {
        return GCHandle.ToIntPtr(GCHandle.Alloc(o));
    }

    public static T Get<T>(IntPtr h)
    {
        return (T)GCHandle.FromIntPtr(h).Target;
    }

    public static void Free(ref IntPtr h)
    {
        if (h != IntPtr.Zero)
        {
            GCHandle.FromIntPtr(h).Free();
            h = IntPtr.Zero;
        }
    }
}

internal static unsafe partial class NativeMethods
{
    public static void* New(uint size)
    {
        return NativeBlock.Alloc(size);
    }

    public static void Delete(void* p, uint size)
    {
        NativeBlock.Free(p);
    }

    public static void Delete(void* p)
    {
        NativeBlock.Free(p);
    }

    public static void DeleteArray(sbyte* p)
    {
        NativeBlock.Free(p);
    }

    public static uint GetTickCount()
    {
        return (uint)Environment.TickCount;
    }
}
