// Stand-in for the native BaseResampler: 16-bit linear resampling between the two configured rates,
// carrying the fractional position and the last input frame from one call to the next.
using System;

internal unsafe struct BaseResampler
{
    sealed class Engine
    {
        public int inputBits, inputChannels, inputRate, outputBits, outputChannels, outputRate;
        // Position of the next output frame in input frames, counted from the first frame of the next call
        // (-1 is the last frame of the previous call).
        public double position;
        public short[] last;
    }

    IntPtr engine;

    public BaseResampler* Construct()
    {
        engine = NativeHandle.Alloc(new Engine());
        fixed (BaseResampler* self = &this) return self;
    }

    public void Dispose() { NativeHandle.Free(ref engine); }

    public void Init(int bitsPerSample, int channels, int sampleRate)
    {
        Engine e = NativeHandle.Get<Engine>(engine);
        e.inputBits = bitsPerSample; e.inputChannels = channels; e.inputRate = sampleRate;
        e.position = 0;
        e.last = new short[Math.Max(channels, 0)];
    }

    public void InitOutput(int bitsPerSample, int channels, int sampleRate)
    {
        Engine e = NativeHandle.Get<Engine>(engine);
        e.outputBits = bitsPerSample; e.outputChannels = channels; e.outputRate = sampleRate;
    }

    /// <summary>True once both sides are 16-bit with the same channel count and positive rates.</summary>
    public bool IsEnabled()
    {
        Engine e = NativeHandle.Get<Engine>(engine);
        return e.inputBits == 16 && e.outputBits == 16 && e.inputChannels > 0 && e.inputChannels == e.outputChannels
            && e.inputRate > 0 && e.outputRate > 0;
    }

    /// <summary>Resamples length bytes of interleaved 16-bit PCM; null when no output frame falls in them.</summary>
    public Network.RawPacket* Resample(byte* data, uint length)
    {
        Engine e = NativeHandle.Get<Engine>(engine);
        int channels = e.inputChannels, frames = (int)length / 2 / channels;
        short* x = (short*)data;
        double step = (double)e.inputRate / e.outputRate;
        int count = e.position > frames - 1 ? 0 : (int)Math.Floor((frames - 1 - e.position) / step) + 1;
        byte[] pcm = new byte[count * channels * 2];
        for (int k = 0; k < count; k++)
        {
            double p = e.position + k * step;
            int i = (int)Math.Floor(p);
            double f = p - i;
            for (int c = 0; c < channels; c++)
            {
                double a = i < 0 ? e.last[c] : x[i * channels + c];
                double b = f == 0 ? a : x[(i + 1) * channels + c];
                short s = (short)Math.Round(a + (b - a) * f);
                pcm[2 * (k * channels + c)] = (byte)s;
                pcm[2 * (k * channels + c) + 1] = (byte)(s >> 8);
            }
        }
        e.position += count * step - frames;
        for (int c = 0; c < channels && frames > 0; c++)
            e.last[c] = x[(frames - 1) * channels + c];
        return count == 0 ? null : Network.RawPacket.Create(pcm, 0, (double)count / e.outputRate, false);
    }
}
