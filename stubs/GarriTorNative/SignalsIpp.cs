// Stand-in for the few Intel IPP functions the Wave classes call: the G.169 automatic level control
// (16-bit PCM), the echo-canceller noise filter and ippsFree. States live in allocator blocks.
using System;

/// <summary>IPP noise reduction levels: Zero to Four attenuate noise by 0, 6, 12, 18 and 24 dB; Automatic as Three.</summary>
internal enum IppsNRLevel { ippsNRLevelZero, ippsNRLevelOne, ippsNRLevelTwo, ippsNRLevelThree, ippsNRLevelFour, ippsNRLevelAutomatic }

// Levels are in dB below full scale (32768) of the signal's envelope, the mean of |x| over about 128 samples;
// the gain is in dB. Above the threshold the gain is cut at once so the output stays at the threshold;
// otherwise it moves slowly (time constant 1024 samples) towards target / envelope, at most the gain.
internal struct IppsALCState_G169_16s
{
    public float target, threshold, maxGain, gain, envelope;
}

internal struct IppsFilterNoiseState_EC_32f
{
    public float gain;
}

internal static unsafe partial class NativeMethods
{
    static float FromDecibels(float db) { return (float)Math.Pow(10, db / 20); }

    public static void ippsFree(void* p) { Delete(p); }

    public static sbyte* ippsALCInitAlloc_G169_16s()
    {
        IppsALCState_G169_16s* s = (IppsALCState_G169_16s*)New((uint)sizeof(IppsALCState_G169_16s));
        s->gain = 1;
        return (sbyte*)s;
    }

    public static void ippsALCSetLevel_G169_16s(float target, float threshold, sbyte* state)
    {
        ((IppsALCState_G169_16s*)state)->target = 32768 * FromDecibels(-target);
        ((IppsALCState_G169_16s*)state)->threshold = 32768 * FromDecibels(-threshold);
    }

    public static void ippsALCSetGain_G169_16s(float gain, sbyte* state)
    {
        ((IppsALCState_G169_16s*)state)->maxGain = FromDecibels(gain);
    }

    public static void ippsALC_G169_16s(short* src, short* dst, int len, sbyte* state)
    {
        IppsALCState_G169_16s* s = (IppsALCState_G169_16s*)state;
        for (int i = 0; i < len; i++)
        {
            float x = src[i];
            s->envelope += (Math.Abs(x) - s->envelope) / 128;
            float level = Math.Max(s->envelope, 1);
            if (level * s->gain > s->threshold)
                s->gain = s->threshold / level;
            else
                s->gain += (Math.Min(s->maxGain, s->target / level) - s->gain) / 1024;
            dst[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(x * s->gain)));
        }
    }
}

internal static unsafe partial class NativeMethods
{
    public static sbyte* ippsFilterNoiseInitAlloc_EC_32f()
    {
        IppsFilterNoiseState_EC_32f* s = (IppsFilterNoiseState_EC_32f*)NativeMethods.New((uint)sizeof(IppsFilterNoiseState_EC_32f));
        s->gain = 1;
        return (sbyte*)s;
    }

    public static void ippsFilterNoiseLevel_EC_32f(IppsNRLevel level, sbyte* state)
    {
        int step = level == IppsNRLevel.ippsNRLevelAutomatic ? 3 : (int)level;
        ((IppsFilterNoiseState_EC_32f*)state)->gain = (float)Math.Pow(10, -6 * step / 20.0);
    }

    /// <summary>Attenuates len samples by the state's level (src and dst may be the same).</summary>
    public static void ippsFilterNoise_EC_32f(float* src, float* dst, int len, sbyte* state)
    {
        for (int i = 0; i < len; i++)
            dst[i] = src[i] * ((IppsFilterNoiseState_EC_32f*)state)->gain;
    }
}
