/*
 * Holds one audio format as three public fields, sample frequency, channel count and bits per
 * sample, filled by the constructor.
 */
using System;

namespace GarriTor.Devices
{
    public class AudioFormat
    {
        public UInt32 Frequency;
        public UInt32 Channels;
        public UInt32 BitsPerSample;

        public AudioFormat(UInt32 Freq, UInt32 Chan, UInt32 BpS)
        {
            Frequency = Freq;
            Channels = Chan;
            BitsPerSample = BpS;
        }
    }
}
