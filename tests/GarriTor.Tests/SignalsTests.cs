/*
 * Tests the signal tools on generated 16-bit PCM: pure sines from Sine, seeded random noise, and
 * delayed copies for echo. Samples and Pcm convert between raw bytes and shorts, and the checks
 * measure outputs by mean absolute level, energy, zero crossings or single-frequency power rather
 * than exact bytes. DTMF, tone, gain, noise reduction, resampling and echo cancellation are each
 * checked for their arithmetic and for the inputs they refuse.
 */
using System;
using System.Linq;
using GarriTor.Signals;
using GarriTor.Wave;
using Xunit;

namespace GarriTor.Tests
{
    public class SignalsTests
    {
        /// <summary>
        /// Reinterprets the bytes as shorts in machine byte order, the same way Pcm writes them, so
        /// the two are inverses.
        /// </summary>
        static short[] Samples(byte[] pcm)
        {
            var s = new short[pcm.Length / 2];
            Buffer.BlockCopy(pcm, 0, s, 0, pcm.Length);
            return s;
        }

        static byte[] Pcm(short[] s)
        {
            var pcm = new byte[s.Length * 2];
            Buffer.BlockCopy(s, 0, pcm, 0, pcm.Length);
            return pcm;
        }

        /// <summary>
        /// Sample n is amplitude · sin(2π · frequency · n / rate) for n from start on; passing
        /// start = 160 · i lets consecutive 160-sample frames continue one wave without a phase
        /// jump.
        /// </summary>
        static short[] Sine(int count, double amplitude, double frequency, int rate, int start = 0)
        {
            return Enumerable.Range(start, count).Select(n => (short)(amplitude * Math.Sin(2 * Math.PI * frequency * n / rate))).ToArray();
        }

        static double MeanAbs(short[] s) { return s.Average(v => Math.Abs((double)v)); }

        static double Energy(short[] s) { return s.Sum(v => (double)v * v); }

        // Goertzel power of one frequency.
        static double Power(short[] x, int rate, double frequency)
        {
            // Goertzel recurrence s0 = x + c·s1 − s2 with c = 2 cos(2πf / rate); the result is the
            // squared magnitude at f, used here only to rank frequencies, so its scale does not
            // matter.
            double c = 2 * Math.Cos(2 * Math.PI * frequency / rate), s1 = 0, s2 = 0;
            foreach (short v in x) { double s0 = v + c * s1 - s2; s2 = s1; s1 = s0; }
            return s1 * s1 + s2 * s2 - c * s1 * s2;
        }

        [Fact]
        public void DtmfDigitsCarryTheirRowAndColumnFrequencies()
        {
            // The key string is laid out row by row, so key / 4 picks the row and key % 4 the
            // column: '0' is key 13, row 3 (941 Hz), column 1 (1336 Hz).
            int[] rows = { 697, 770, 852, 941 }, columns = { 1209, 1336, 1477, 1633 };
            using (var generator = new DTMFGenerator())
            {
                Assert.True(generator.Init());
                for (int key = 0; key < 16; key++)
                {
                    byte[] pcm = generator.Generate((sbyte)"123A456B789C*0#D"[key], 20, 50);
                    // 20 ms at the default 8000 Hz is 160 samples of 2 bytes.
                    Assert.Equal(320, pcm.Length);
                    short[] x = Samples(pcm);
                    // Ordering by negative power puts the strongest frequency first.
                    Assert.Equal(rows[key / 4], rows.OrderBy(f => -Power(x, 8000, f)).First());
                    Assert.Equal(columns[key % 4], columns.OrderBy(f => -Power(x, 8000, f)).First());
                }
            }
        }

        [Theory]
        [InlineData('X', 20u)]
        [InlineData('5', 0u)]
        public void DtmfGeneratorReturnsNullForAnUnknownToneOrNoSamples(char tone, uint duration)
        {
            using (var generator = new DTMFGenerator())
                Assert.Null(generator.Generate((sbyte)tone, duration, 50));
        }

        [Fact]
        public void DtmfVolumeIsAPercentageOfFullScale()
        {
            using (var generator = new DTMFGenerator())
            {
                short[] x = Samples(generator.Generate((sbyte)'#', 100, 40));
                // Volume 40 is 40 % of 32767, about 13107; the peak of the two summed tones must
                // come within 5 % below that, about 12451, and no more than 1 above.
                Assert.InRange(x.Max(v => Math.Abs((int)v)), 0.95 * 0.4 * 32767, 0.4 * 32767 + 1);
            }
        }

        [Fact]
        public void DtmfDetectorDefaultsTo8000HzAndMapsOnlyRatesThatCarryTheTones()
        {
            using (var detector = new DTMFDetector())
            {
                Assert.Equal(8000, detector.SampleFrequency);
                Assert.Equal(16, detector.BitsPerSample);
                Assert.True(detector.Init());
                // At 3000 Hz the highest frequency a signal can carry is 1500 Hz, below the 1633
                // Hz column tone, so Init refuses the rate.
                detector.SampleFrequency = 3000;
                Assert.False(detector.Init());
            }
        }

        [Theory]
        [InlineData(1000u, 0, 0.0)]
        [InlineData(440u, 90, 1.0)]
        public void ToneHasItsFrequencyLengthAndPhase(uint frequency, int phase, double firstSample)
        {
            using (var tone = new ToneGenerator())
            {
                tone.SampleFrequency = 16000;
                Assert.True(tone.Init());
                Assert.Equal(16, tone.BitsPerSample);
                // Phase is passed only in the second case; 90 makes the first sample the peak, so
                // phase is in degrees.
                byte[] pcm = phase == 0 ? tone.Generate(frequency, 250, 50) : tone.Generate(frequency, 250, 50, phase);
                short[] x = Samples(pcm);
                // 250 ms at 16000 Hz is 4000 samples.
                Assert.Equal(4000, x.Length);
                int crossings = Enumerable.Range(1, x.Length - 1).Count(n => (x[n - 1] < 0) != (x[n] < 0));
                // A tone of f Hz crosses zero twice per cycle, so 0.25 s holds f / 2 crossings:
                // 500 for 1000 Hz and 220 for 440 Hz, within 2.
                Assert.InRange(crossings, (int)frequency / 2 - 2, (int)frequency / 2 + 2);
                // Volume 50 gives an amplitude near 16384: the first sample is about 0 at phase 0
                // and about 16384 at phase 90.
                Assert.InRange(x[0], firstSample * 16384 - 2, firstSample * 16384 + 2);
                Assert.Null(tone.Generate(frequency, 0, 50));
            }
        }

        // Levels in dB below full scale of the mean |x|: quiet speech rises by the 15 dB gain, loud speech is cut to the target.
        [Theory]
        [InlineData(1000, 6f, 1000 * 2 / Math.PI * 5.623)]
        [InlineData(30000, 12f, 8231)]
        public void AgcRaisesQuietSpeechAndHoldsLoudSpeechAtTheTarget(int amplitude, float target, double expected)
        {
            // The mean |x| of a sine is 2A / π and 15 dB is a factor of 5.623, so amplitude 1000
            // rises to about 636.6 · 5.623 ≈ 3580; 12 dB below 32767 is 32767 · 0.2512 ≈ 8231.
            using (var agc = new AutomaticGainControl { TargetLevel = target, ThresholdLevel = target })
            {
                short[] output = null;
                // 100 frames of 20 ms give the gain two seconds to settle; only the last output
                // frame is measured.
                for (int i = 0; i < 100; i++)
                    output = Samples(agc.Apply(new MediaBuffer<byte>(Pcm(Sine(160, amplitude, 400, 8000, 160 * i)))).Buffer.Array);
                Assert.InRange(MeanAbs(output), 0.95 * expected, 1.03 * expected);
            }
        }

        // Loud speech, then quiet noise: the noise is marked and attenuated by the level (High: 24 dB).
        [Fact]
        public void NoiseAfterSpeechIsMarkedAndAttenuated()
        {
            var random = new Random(7);
            using (var reduction = new NoiseReduction { AttenuationLevel = NoiseAttenuationLevel.High })
            {
                // Loud 500 Hz frames are never marked as noise and pass through untouched.
                for (int i = 0; i < 25; i++)
                {
                    var speech = new MediaBuffer<byte>(Pcm(Sine(160, 8000, 500, 8000, 160 * i)));
                    byte[] before = (byte[])speech.Buffer.Array.Clone();
                    reduction.AttenuateInplace(speech);
                    Assert.False(reduction.Metric.NoiseDetected);
                    Assert.Equal(before, speech.Buffer.Array);
                }
                short[] noise = null, output = null;
                for (int i = 0; i < 10; i++)
                {
                    // Uniform noise from −200 to 199 from a seeded generator, so runs repeat.
                    noise = Enumerable.Range(0, 160).Select(n => (short)random.Next(-200, 200)).ToArray();
                    output = Samples(reduction.Attenuate(new MediaBuffer<byte>(Pcm(noise))).Buffer.Array);
                }
                Assert.True(reduction.Metric.NoiseDetected);
                Assert.True(reduction.Metric.MeanOffset > reduction.Metric.AveragePower);
                // High attenuation is 24 dB, about 1/16 = 0.0625 in amplitude, which the ratio of
                // mean levels must match within 0.01.
                Assert.InRange(MeanAbs(output) / MeanAbs(noise), 0.0625 - 0.01, 0.0625 + 0.01);
                var inplace = new MediaBuffer<byte>(Pcm(noise));
                reduction.AttenuateInplace(inplace);
                // One letter per 16-sample chunk: 160 samples make ten 'N's.
                Assert.Equal(new string('N', 10), reduction.Metric.NoiseLine);

                // 20 samples of a longer array: the last chunk is 4 samples, and what follows is left alone.
                byte[] longer = Pcm(noise);
                // 40 bytes are 20 samples, one chunk of 16 and one of 4.
                reduction.AttenuateInplace(new MediaBuffer<byte>(new OffsetBuffer<byte>(longer, 0, 40)));
                Assert.Equal("NN", reduction.Metric.NoiseLine);
                Assert.Equal(Pcm(noise).Skip(40), longer.Skip(40));
            }
        }

        /// <summary>
        /// Only the input bit depth varies; the output is always set to 16 bits.
        /// </summary>
        static Resampler NewResampler(int inRate, int outRate, int inChannels = 1, int outChannels = 1, int bits = 16)
        {
            return new Resampler
            {
                Input = new AudioConfig { SampleRate = inRate, Channels = inChannels, BitsPerSample = bits },
                Output = new AudioConfig { SampleRate = outRate, Channels = outChannels, BitsPerSample = 16 }
            };
        }

        [Fact]
        public void ResamplingTo16kHzAndBackGivesTheInputWithItsMetadata()
        {
            using (Resampler up = NewResampler(8000, 16000), down = NewResampler(16000, 8000))
            {
                Assert.True(up.Init());
                Assert.True(down.Init());
                short[] input = Sine(1600, 10000, 440, 8000);
                var upsampled = new System.Collections.Generic.List<short>();
                var restored = new System.Collections.Generic.List<short>();
                for (int i = 0; i < 10; i++)
                {
                    // Frame i starts at 20·i ms and lasts 20 ms; the resampled frame must carry
                    // the same times.
                    var buffer = new MediaBuffer<byte>(Pcm(input.Skip(160 * i).Take(160).ToArray()), TimeSpan.FromMilliseconds(20 * i), TimeSpan.FromMilliseconds(20));
                    MediaBuffer<byte> high = up.Resample(buffer);
                    Assert.Equal(buffer.StartTime, high.StartTime);
                    Assert.Equal(buffer.EndTime, high.EndTime);
                    upsampled.AddRange(Samples(high.Buffer.Array));
                    restored.AddRange(Samples(down.Resample(high).Buffer.Array));
                }
                // Across all ten calls 1600 input samples give 2 · 1600 − 1 = 3199; output 201
                // sits midway between inputs 100 and 101, so odd outputs are midpoints of
                // neighbouring inputs.
                Assert.Equal(3199, upsampled.Count);
                Assert.InRange(upsampled[201], (input[100] + input[101]) / 2.0 - 0.5, (input[100] + input[101]) / 2.0 + 0.5);
                // Downsampling the upsampled stream restores every input sample exactly.
                Assert.Equal(input, restored.ToArray());
            }
        }

        [Theory]
        [InlineData(1, 2, 16)]
        [InlineData(1, 1, 8)]
        public void ResamplerInitRejectsDifferingChannelsAndOtherThan16Bits(int inChannels, int outChannels, int bits)
        {
            using (Resampler resampler = NewResampler(8000, 16000, inChannels, outChannels, bits))
                Assert.Throws<NotSupportedException>(() => resampler.Init());
        }

        [Fact]
        public void ResamplerNotEnabledReturnsNothing()
        {
            using (Resampler resampler = NewResampler(0, 16000))
            {
                // An input rate of 0 leaves the resampler disabled: Init returns false and
                // Resample returns null.
                Assert.False(resampler.Init());
                Assert.Null(resampler.Resample(new MediaBuffer<byte>(new byte[320])));
            }
        }

        static EchoCancellationConfig EchoConfig(int channels = 1, int bits = 16)
        {
            // 160 samples is 20 ms at 8000 Hz.
            return new EchoCancellationConfig { SampleRate = 8000, Channels = channels, BitsPerSample = bits, FrameSize = 160, TailLength = 32 };
        }

        [Fact]
        public void EchoOfThePlaybackIsRemovedAndResetForgetsIt()
        {
            var random = new Random(3);
            short[] playback = Enumerable.Range(0, 16000).Select(n => (short)random.Next(-8000, 8000)).ToArray();
            // The microphone hears the playback 40 samples (5 ms) later at 0.6 of its level, with
            // silence before the echo arrives.
            short[] mic = Enumerable.Range(0, 16000).Select(n => (short)(n < 40 ? 0 : 0.6 * playback[n - 40])).ToArray();
            var canceller = new EchoCancellation();
            Assert.True(canceller.Init(EchoConfig()));
            Func<int, short[]> frame = i => Samples(canceller.Cancellation(
                new MediaBuffer<byte>(Pcm(mic.Skip(160 * i).Take(160).ToArray())),
                new MediaBuffer<byte>(Pcm(playback.Skip(160 * i).Take(160).ToArray()))).Buffer.Array);
            double residual = 0;
            // 100 frames cover all 16000 samples; only the last frame's ratio is kept, and a value
            // below 0.01 means the echo energy fell by more than 20 dB.
            for (int i = 0; i < 100; i++)
                residual = Energy(frame(i)) / Energy(mic.Skip(160 * i).Take(160).ToArray());
            Assert.True(residual < 0.01, "residual echo " + residual);
            canceller.Reset();
            // After Reset the adaptation is gone: frame 50, samples 8000 to 8159, keeps more than
            // half its energy.
            Assert.True(Energy(frame(50)) / Energy(mic.Skip(8000).Take(160).ToArray()) > 0.5);
        }

        [Theory]
        [InlineData(2, 16, 160, 160)]
        [InlineData(1, 8, 160, 160)]
        [InlineData(1, 16, 80, 160)]
        [InlineData(1, 16, 160, 80)]
        public void EchoCancellationRejectsStereoOther16BitsAndWrongFrameSizes(int channels, int bits, int micSamples, int playbackSamples)
        {
            var canceller = new EchoCancellation();
            // The lambda covers Init and the first call, so the InvalidOperationException may come
            // from either: stereo, 8 bits, or an 80-sample frame on either side when the
            // configuration says 160.
            Assert.Throws<InvalidOperationException>(() =>
            {
                canceller.Init(EchoConfig(channels, bits));
                canceller.Cancellation(new MediaBuffer<byte>(new byte[2 * micSamples]), new MediaBuffer<byte>(new byte[2 * playbackSamples]));
            });
        }
    }
}
