// Stand-in for the native Signals.ToneGenerator: 16-bit mono PCM sine tones and DTMF dual tones
// computed at the set sample frequency. One struct serves both vocabularies (DTMF*.cs and ToneGenerator.cs).
using System;

namespace Signals
{
    internal unsafe struct ToneGenerator
    {
        internal enum GeneratorTypes { Tone, DTMF }

        // DTMF keys in row-major order of the keypad and their row (low) and column (high) frequencies in Hz.
        const string Keys = "123A456B789C*0#D";
        static readonly int[] Rows = { 697, 770, 852, 941 };
        static readonly int[] Columns = { 1209, 1336, 1477, 1633 };

        GeneratorTypes type;
        uint sampleFrequency;
        // The rate the frequency mapping was made for; Generate steps the phase by it.
        uint mappedFrequency;

        public ToneGenerator* Construct()
        {
            type = GeneratorTypes.Tone;
            sampleFrequency = mappedFrequency = 8000;
            fixed (ToneGenerator* self = &this) return self;
        }

        public void Dispose() { }

        public void SetType(GeneratorTypes value) { type = value; }

        public void SampleFrequency(uint hz) { sampleFrequency = hz; }
        public uint SampleFrequency() { return sampleFrequency; }
        public void setSampleFrequency(uint hz) { sampleFrequency = hz; }
        public uint getSampleFrequency() { return sampleFrequency; }

        public uint SampleSizeBits() { return 16; }
        public uint getBitsPerSample() { return 16; }

        /// <summary>Maps the tones to the current sample frequency; false if it cannot carry them (DTMF needs more than 2 x 1633 Hz).</summary>
        public bool SetFrequencyMapping()
        {
            mappedFrequency = sampleFrequency;
            return type == GeneratorTypes.DTMF ? sampleFrequency > 2 * 1633 : sampleFrequency != 0;
        }

        public bool Init() { return SetFrequencyMapping(); }

        // Volume is a percentage of full scale (100 = peak 32767); louder values clip. Duration is in
        // milliseconds, phase in degrees. A DTMF key gives its two tones at half the volume each.
        public Network.RawPacket* Generate(sbyte tone, uint duration, uint volume)
        {
            int key = Keys.IndexOf((char)tone);
            if (key < 0)
                return null;
            return Render(Rows[key / 4], Columns[key % 4], duration, volume / 2.0, 0);
        }

        public Network.RawPacket* Generate(uint frequency, uint duration, uint volume, int phase)
        {
            return Render(frequency, 0, duration, volume, phase);
        }

        Network.RawPacket* Render(double first, double second, uint duration, double volume, int phase)
        {
            int count = (int)((ulong)duration * sampleFrequency / 1000);
            if (count == 0 || mappedFrequency == 0)
                return null;
            byte[] pcm = new byte[count * 2];
            double amplitude = 32767 * volume / 100, start = phase * Math.PI / 180;
            for (int n = 0; n < count; n++)
            {
                double t = 2 * Math.PI * n / mappedFrequency;
                double v = amplitude * (Math.Sin(first * t + start) + (second != 0 ? Math.Sin(second * t) : 0));
                short s = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(v)));
                pcm[2 * n] = (byte)s;
                pcm[2 * n + 1] = (byte)(s >> 8);
            }
            return Network.RawPacket.Create(pcm, 0, (double)count / sampleFrequency, false);
        }
    }
}

internal unsafe struct InternalToneGenerator
{
    public Signals.ToneGenerator* __impl;
}

internal static unsafe partial class NativeMethods
{
    public static Signals.ToneGenerator* ToneGeneratorConstructor(Signals.ToneGenerator* p) { return p->Construct(); }

    public static void ToneGeneratorDestructor(Signals.ToneGenerator* p) { p->Dispose(); }
}
