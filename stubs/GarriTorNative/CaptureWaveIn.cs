// Stand-in for the native wave-in capture device (Audio.WaveIn): one capture device besides the wave
// mapper (index uint.MaxValue). An open device delivers 16-bit PCM read from the raw file named by the
// environment variable GARRITOR_WAVEIN_FILE (silence after its end), or silence when it is not set, in
// transfer buffers paced by the format. Up to the transfer buffer queue count of buffers may be filled
// and not yet released; a buffer that finds them all in use is lost, as with a real device.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using GarriTor.Devices;
using GarriTor.Wave;

/// <summary>GUID as laid out natively (Data1, Data2, Data3, Data4[8]).</summary>
internal struct _GUID
{
    public uint Data1;
    public ushort Data2, Data3;
    public ulong Data4;
}

namespace Audio
{
    /// <summary>A filled transfer buffer handed to the caller, who gives the buffer back with RelesasePacket.</summary>
    internal unsafe struct FramePacket
    {
        public sbyte* buffer;
        public int bytesRecorded;
    }

    internal unsafe struct WaveIn
    {
        IntPtr engine;
        public AudioChannel ChannelMask;

        Engine Device => NativeHandle.Get<Engine>(engine);

        public static WaveIn* Construct(WaveIn* p)
        {
            p->engine = NativeHandle.Alloc(new Engine());
            return p;
        }

        public static void CloseDevice(WaveIn* p)
        {
            p->Device.Close();
            NativeHandle.Free(ref p->engine);
        }

        public static uint GetNumDevs() { return 1; }

        public static AudioDeviceInfo GetDeviceCaps(uint index)
        {
            return new AudioDeviceInfo { Index = index, Channels = 2, Name = index == uint.MaxValue ? "Wave Mapper" : "Stand-in capture device " + index };
        }

        public void SetBitsPerSample(uint value) { Device.bitsPerSample = value; }
        public void SetChannels(uint value) { Device.channels = value; }
        public void SetSampleRate(uint value) { Device.sampleRate = value; }
        public uint GetBitsPerSample() { return Device.bitsPerSample; }
        public uint GetChannels() { return Device.channels; }
        public uint GetSampleRate() { return Device.sampleRate; }
        public uint GetTransferBufferSizeBytes() { return Device.transferBufferSize; }
        public void SetTransferBufferSizeBytes(uint value) { Device.transferBufferSize = value; }
        public int GetTransferBufferQueueCount() { return Device.queueCount; }
        public void SetTransferBufferQueueCount(int value) { Device.queueCount = value; }
        public void Reset() { Device.Close(); }
        public bool OpenDevice(uint index) { return Device.Open(index); }
        public void Close() { Device.Close(); }
        public void Start() { Device.Start(); }
        public void Stop() { Device.Stop(); }
        public void ClearBuffers() { Device.ClearBuffers(); }
        public uint SamplesAvailable() { return Device.SamplesAvailable(); }
        public int bytesAvailable_ => Device.BytesAvailable();
        public bool WaitSamplesAvailable(int ms) { return Device.WaitSamplesAvailable(ms); }
        public FramePacket* GetNextPacket() { return Device.GetNextPacket(); }
        public void RelesasePacket(sbyte* buffer) { Device.Release(buffer); }

        sealed class Engine
        {
            public uint bitsPerSample, channels, sampleRate, transferBufferSize = 4096;
            public int queueCount = 4;
            readonly object sync = new object();
            readonly Queue<byte[]> filled = new Queue<byte[]>();
            int inUse;
            bool open;
            Stream source;
            Thread recorder;
            volatile bool recording;

            public bool Open(uint index)
            {
                if (index != uint.MaxValue && index >= GetNumDevs())
                    return false;
                Close();
                string file = Environment.GetEnvironmentVariable("GARRITOR_WAVEIN_FILE");
                source = string.IsNullOrEmpty(file) ? null : File.OpenRead(file);
                return open = true;
            }

            public void Close()
            {
                Stop();
                ClearBuffers();
                source?.Dispose();
                source = null;
                open = false;
            }

            public void Start()
            {
                if (!open || recording)
                    return;
                recording = true;
                recorder = new Thread(Record) { IsBackground = true, Name = "WaveInStandIn" };
                recorder.Start();
            }

            public void Stop()
            {
                lock (sync)
                {
                    recording = false;
                    Monitor.PulseAll(sync);
                }
                recorder?.Join();
                recorder = null;
            }

            /// <summary>Each buffer is filled when the time it holds at the format's byte rate has passed since Start.</summary>
            void Record()
            {
                Stopwatch clock = Stopwatch.StartNew();
                long recorded = 0;
                lock (sync)
                {
                    while (recording)
                    {
                        byte[] data = new byte[transferBufferSize];
                        double bytesPerSecond = sampleRate * channels * bitsPerSample / 8.0;
                        int wait = (int)Math.Ceiling((recorded + data.Length) * 1000 / bytesPerSecond - clock.Elapsed.TotalMilliseconds);
                        if (wait > 0)
                        {
                            Monitor.Wait(sync, wait);
                            continue;
                        }
                        for (int read = 0, n = 1; source != null && read < data.Length && n > 0; read += n)
                            n = source.Read(data, read, data.Length - read);
                        recorded += data.Length;
                        if (inUse >= queueCount)
                            continue;
                        inUse++;
                        filled.Enqueue(data);
                        Monitor.PulseAll(sync);
                    }
                }
            }

            public void ClearBuffers()
            {
                lock (sync)
                {
                    inUse -= filled.Count;
                    filled.Clear();
                }
            }

            public uint SamplesAvailable()
            {
                lock (sync)
                    return (uint)filled.Count;
            }

            public int BytesAvailable()
            {
                lock (sync)
                {
                    int bytes = 0;
                    foreach (byte[] data in filled)
                        bytes += data.Length;
                    return bytes;
                }
            }

            public bool WaitSamplesAvailable(int ms)
            {
                Stopwatch clock = Stopwatch.StartNew();
                lock (sync)
                {
                    while (filled.Count == 0)
                    {
                        int left = ms - (int)clock.ElapsedMilliseconds;
                        if (left <= 0)
                            return false;
                        Monitor.Wait(sync, left);
                    }
                    return true;
                }
            }

            public FramePacket* GetNextPacket()
            {
                byte[] data;
                lock (sync)
                {
                    if (filled.Count == 0)
                        return null;
                    data = filled.Dequeue();
                }
                FramePacket* packet = (FramePacket*)NativeMethods.New((uint)sizeof(FramePacket));
                packet->buffer = (sbyte*)NativeMethods.New((uint)data.Length);
                packet->bytesRecorded = data.Length;
                Marshal.Copy(data, 0, new IntPtr(packet->buffer), data.Length);
                return packet;
            }

            public void Release(sbyte* buffer)
            {
                NativeMethods.Delete(buffer);
                lock (sync)
                    inUse--;
            }
        }
    }
}
