// Stand-in for the native echo canceller InternalEC: a normalised LMS adaptive filter over the tail
// (the tail length in milliseconds at the sample rate) that subtracts the playback's estimated echo
// from the microphone signal, frame by frame, for 16-bit mono PCM.
using System;

internal unsafe struct InternalEC
{
    sealed class Engine
    {
        public double[] weights = new double[1];
        // The last taps playback samples, newest first at history[index]; stored twice so the window never wraps.
        public double[] history = new double[2];
        public int index;
        public double energy;
    }

    const double StepSize = 0.5;

    IntPtr engine;
    public int frameSize;

    public InternalEC* Construct()
    {
        engine = NativeHandle.Alloc(new Engine());
        fixed (InternalEC* self = &this) return self;
    }

    public void Init(int sampleRate, int frameSize, int tailLength)
    {
        Engine e = NativeHandle.Get<Engine>(engine);
        this.frameSize = frameSize;
        int taps = Math.Max(1, (int)((long)tailLength * sampleRate / 1000));
        e.weights = new double[taps];
        e.history = new double[2 * taps];
        Clear();
    }

    public void Clear()
    {
        Engine e = NativeHandle.Get<Engine>(engine);
        Array.Clear(e.weights, 0, e.weights.Length);
        Array.Clear(e.history, 0, e.history.Length);
        e.index = 0;
        e.energy = 0;
    }

    public void Cancellation(byte* mic, byte* playback, byte* output)
    {
        Engine e = NativeHandle.Get<Engine>(engine);
        double[] w = e.weights, h = e.history;
        int taps = w.Length;
        for (int n = 0; n < frameSize; n++)
        {
            e.index = (e.index + taps - 1) % taps;
            double p = ((short*)playback)[n];
            e.energy += p * p - h[e.index] * h[e.index];
            h[e.index] = h[e.index + taps] = p;
            double echo = 0;
            for (int k = 0; k < taps; k++)
                echo += w[k] * h[e.index + k];
            double error = ((short*)mic)[n] - echo;
            double scale = StepSize * error / (e.energy + 100.0 * taps);
            for (int k = 0; k < taps; k++)
                w[k] += scale * h[e.index + k];
            ((short*)output)[n] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(error)));
        }
    }
}
