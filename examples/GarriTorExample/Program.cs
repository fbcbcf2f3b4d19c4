/*
 * Runs a single console demonstration of GarriTor that feeds one set of generated audio through
 * each processing stage and prints one summary line per stage. DTMF digits and a tone are
 * generated first, and those byte arrays then feed gain control, noise reduction, resampling, the
 * AVI audio track and the SRTP payload. The H.264 frames encoded in the video step are reused as
 * the AVI video track and compared against what the reader returns. The temporary AVI file is
 * deleted before the SRTP step.
 */
using System;
using System.IO;
using System.Linq;
using GarriTor;
using GarriTor.Container;
using GarriTor.Decoder;
using GarriTor.Encoder;
using GarriTor.Rtp;
using GarriTor.Signals;
using GarriTor.Wave;

namespace GarriTorExample
{
    // Uses GarriTor as a caller would: signals, wave processing, video codecs, AVI and SRTP.
    internal static class Program
    {
        // Level of 16-bit PCM in dB below full scale (RMS).
        private static double Level(byte[] pcm)
        {
            // Two bytes per 16-bit sample. Silence has an RMS of 0, which Max clamps to 1, so it
            // reports 20·log10(1/32768) ≈ -90.3 dBFS instead of negative infinity.
            short[] samples = new short[pcm.Length / 2];
            Buffer.BlockCopy(pcm, 0, samples, 0, pcm.Length);
            double rms = Math.Sqrt(samples.Average(s => (double)s * s));
            return 20 * Math.Log10(Math.Max(rms, 1) / 32768);
        }

        // Cuts 16-bit PCM into 20 ms frames of 8 kHz audio (160 samples).
        private static MediaBuffer<byte>[] Frames(byte[] pcm) => Enumerable.Range(0, pcm.Length / 320).Select(i => new MediaBuffer<byte>(
            pcm.Skip(320 * i).Take(320).ToArray(), TimeSpan.FromMilliseconds(20 * i), TimeSpan.FromMilliseconds(20))).ToArray();

        /// <summary>
        /// Takes only each buffer's valid segment (Offset and Count), not the whole backing array,
        /// and concatenates the frames in order.
        /// </summary>
        private static byte[] Join(MediaBuffer<byte>[] frames) => frames.SelectMany(f => f.Buffer.Array.Skip(f.Buffer.Offset).Take(f.Buffer.Count)).ToArray();

        private static int Main()
        {
            // Signals: DTMF digits and a tone, 16-bit mono at 8 kHz.
            byte[] digits, tone;
            using (DTMFGenerator dtmf = new DTMFGenerator())
            {
                dtmf.Init();
                // Each character is cast to sbyte and passed as the digit, and the five generated
                // bursts are concatenated in the order of the string.
                digits = "1590#".SelectMany(c => dtmf.Generate((sbyte)c, 100, 50)).ToArray();
            }
            using (ToneGenerator generator = new ToneGenerator())
            {
                generator.Init();
                tone = generator.Generate(1000, 500, 3);
                Console.WriteLine("Signals:   DTMF \"1590#\" {0} bytes at {1:F1} dBFS, 1 kHz tone {2} bytes at {3} Hz, {4:F1} dBFS",
                    digits.Length, Level(digits), tone.Length, generator.SampleFrequency, Level(tone));
            }

            // Gain control: the quiet tone is raised towards the target level.
            byte[] raised;
            // One AGC instance sees every frame in order, so its gain can build up from one frame
            // to the next.
            using (AutomaticGainControl agc = new AutomaticGainControl())
                raised = Join(Frames(tone).Select(f => agc.Apply(f)).ToArray());
            // 1600 bytes are 800 samples, or 100 ms at 8 kHz. Measuring only the end shows the
            // level after the gain has adapted, not the average over the start.
            Console.WriteLine("AGC:       tone {0:F1} dBFS -> {1:F1} dBFS (last 100 ms)", Level(tone), Level(raised.Skip(raised.Length - 1600).ToArray()));

            // Noise reduction: the digits pass, the hiss after them is found and attenuated.
            Random random = new Random(1);
            // 1600 samples make 3200 bytes, or 200 ms. Uniform noise in ±300 has an RMS of about
            // 173, around -45.5 dBFS. The seed of 1 makes every run produce the same hiss.
            byte[] hiss = new byte[3200];
            Buffer.BlockCopy(Enumerable.Range(0, 1600).Select(n => (short)random.Next(-300, 300)).ToArray(), 0, hiss, 0, hiss.Length);
            using (NoiseReduction reduction = new NoiseReduction { AttenuationLevel = NoiseAttenuationLevel.Normal })
            {
                // Digits and hiss go through the same NoiseReduction instance, so the state built
                // from the digits is still there when the hiss arrives, and Metric is read after
                // the hiss.
                byte[] speech = Join(Frames(digits).Select(f => reduction.Attenuate(f)).ToArray());
                byte[] quiet = Join(Frames(hiss).Select(f => reduction.Attenuate(f)).ToArray());
                Console.WriteLine("Noise:     digits {0:F1} -> {1:F1} dBFS, hiss {2:F1} -> {3:F1} dBFS (last 100 ms), noise detected {4}",
                    Level(digits), Level(speech), Level(hiss), Level(quiet.Skip(quiet.Length - 1600).ToArray()), reduction.Metric.NoiseDetected);
            }

            // Resampler: the digits go up to 16 kHz and back down to 8 kHz.
            using (Resampler up = new Resampler { Input = new AudioConfig { SampleRate = 8000 }, Output = new AudioConfig { SampleRate = 16000 } })
            using (Resampler down = new Resampler { Input = new AudioConfig { SampleRate = 16000 }, Output = new AudioConfig { SampleRate = 8000 } })
            {
                up.Init();
                down.Init();
                // The downsampler takes the upsampler's output frames one by one. SequenceEqual
                // then checks whether the round trip gives back exactly the original bytes.
                MediaBuffer<byte>[] high = Frames(digits).Select(f => up.Resample(f)).ToArray();
                byte[] back = Join(high.Select(f => down.Resample(f)).ToArray());
                Console.WriteLine("Resampler: {0} bytes at 8 kHz -> {1} bytes at 16 kHz -> {2} bytes at 8 kHz, same as input: {3}",
                    digits.Length, Join(high).Length, back.Length, back.SequenceEqual(digits));
            }

            // Video: five pictures encoded with H.264 and decoded again.
            byte[][] pictures = Enumerable.Range(0, 5).Select(i => Enumerable.Repeat((byte)(40 * i), 320 * 240 * 3 / 2).ToArray()).ToArray();
            // 320·240·3/2 = 115200 bytes, a 320×240 luma plane plus two quarter-size chroma
            // planes. Picture i is filled with the value 40·i (0, 40, … 160).
            MediaBuffer<byte>[] encoded = new MediaBuffer<byte>[pictures.Length];
            using (H264Encoder encoder = new H264Encoder())
            using (IVideoDecoderBase decoder = VideoDecoderFactory.CreateDecoder(new TrackInfo { Codec = Codec.H264 }))
            {
                CodecOperationStatus status = encoder.Init(new H264VideoEncoderConfiguration { Mode = H264EncoderMode.Software }).InitializationStatus;
                bool same = true;
                for (int i = 0; i < pictures.Length; i++)
                {
                    // Frame times step by 40 ms, matching the 25 fps given to the AVI video track.
                    // Each picture is encoded, taken from the queue and decoded before the next
                    // one, so encoded[i] and the decoded picture line up with pictures[i].
                    encoder.Transform(new MediaBuffer<byte>(pictures[i], TimeSpan.FromMilliseconds(40 * i), TimeSpan.FromMilliseconds(40)));
                    encoded[i] = encoder.OutputQueue.Take();
                    decoder.Transform(encoded[i]);
                    same &= decoder.OutputQueue.Take().Buffer.Array.SequenceEqual(pictures[i]);
                }
                // Key frames print as K and the others as -, one character per encoded frame.
                Console.WriteLine("Video:     encoder {0}, {1} frames of {2} bytes, key frames {3}, decoded pictures equal: {4}",
                    status, encoded.Length, encoded[0].Buffer.Count, string.Join("", encoded.Select(f => f.IsKeyFrame ? "K" : "-")), same);
            }

            // AVI: the frames and the digits (plain PCM, Codec.None) written to a file and read back.
            string path = Path.Combine(Path.GetTempPath(), "GarriTorExample.avi");
            // The track numbers 0 and 1 are what the reader later reaches as Tracks[0] (video) and
            // Tracks[1] (audio).
            TrackInfo video = new TrackInfo { TrackNumber = 0, IsVideo = true, Codec = Codec.H264, Width = 320, Height = 240, FrameRate = 25 };
            TrackInfo audio = new TrackInfo { TrackNumber = 1, Codec = Codec.None, Channels = 1, SampleRate = 8000, BitsPerSample = 16 };
            using (AVIWriter writer = new AVIWriter())
            {
                writer.AddTrack(video);
                writer.AddTrack(audio);
                // Both tracks are added before Init opens the file.
                writer.Init(path);
                foreach (MediaBuffer<byte> frame in encoded)
                    writer.WriteTrack(video, frame);
                // All of the digits go in as one key-frame chunk, so the reader's first audio
                // chunk can be compared with the whole array.
                writer.WriteTrack(audio, new MediaBuffer<byte>(digits) { IsKeyFrame = true });
                // Each track is ended explicitly before the writer is disposed.
                writer.EndTrack(video);
                writer.EndTrack(audio);
            }
            using (AVIReader reader = new AVIReader())
            {
                reader.Init(path);
                TrackInfo track = reader.Tracks[0];
                MediaBuffer<byte> frame, last = null;
                int count = 0;
                bool same = true;
                // GetNextFrame returns null once the track is exhausted. count indexes the encoded
                // frames in the order they were written.
                while ((frame = reader.GetNextFrame(track)) != null)
                {
                    same &= frame.Buffer.Array.SequenceEqual(encoded[count++].Buffer.Array);
                    last = frame;
                }
                // Reads only the first audio chunk, which should be the single chunk written
                // above.
                MediaBuffer<byte> sound = reader.GetNextFrame(reader.Tracks[1]);
                Console.WriteLine("AVI:       {0} bytes, {1} tracks, video {2}x{3} at {4} fps: {5} frames, last at {6} ms, frames equal: {7}",
                    new FileInfo(path).Length, reader.Tracks.Count, track.Width, track.Height, track.FrameRate, count, last.StartTime.TotalMilliseconds, same);
                Console.WriteLine("           audio {0} Hz: {1} bytes lasting {2} ms, equal: {3}",
                    reader.Tracks[1].SampleRate, sound.Buffer.Count, (sound.EndTime - sound.StartTime).TotalMilliseconds, sound.Buffer.Array.SequenceEqual(digits));
            }
            File.Delete(path);

            // SRTP: a packet protected by a sender and unprotected by a receiver sharing its key.
            SRtpStreamConfiguration stream = new SRtpStreamConfiguration { Ssrc = 0x1234, MasterKey = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray(), MasterSalt = new byte[14] };
            // Builds a 12-byte RTP header plus 160 payload bytes, the first 20 ms of the digits.
            byte[] rtp = new byte[12 + 160];
            // 0x80 is RTP version 2 with no padding, extension or CSRCs. Bytes 2–3 set sequence
            // number 1, and bytes 8–11 carry SSRC 0x00001234, matching the stream's Ssrc so both
            // sessions find its keys.
            rtp[0] = 0x80; rtp[1] = 0; rtp[3] = 1; rtp[10] = 0x12; rtp[11] = 0x34;
            Array.Copy(digits, 0, rtp, 12, 160);
            using (SRtpSession sender = new SRtpSession())
            using (SRtpSession receiver = new SRtpSession())
            {
                sender.AddStream(stream);
                receiver.AddStream(stream);
                // A clone is used so that rtp stays unchanged for the final comparison.
                RtpPacket packet = new RtpPacket(new OffsetBuffer<byte>((byte[])rtp.Clone()));
                // The packet goes by ref and its size is read back from it afterwards.
                SRtpStatusCode protect = sender.Protect(ref packet);
                int protectedSize = packet.ToOffsetBuffer().Count;
                // Compares the first 160 payload bytes with the plain digits to show protection
                // changed them.
                bool hidden = !packet.Payload.Take(160).SequenceEqual(digits.Take(160));
                SRtpStatusCode unprotect = receiver.UnProtect(ref packet);
                // After unprotecting, the whole packet is compared byte for byte with the original
                // rtp array.
                Console.WriteLine("SRTP:      {0} bytes protected ({1}) to {2} bytes, payload hidden: {3}; unprotected ({4}), equal: {5}",
                    rtp.Length, protect, protectedSize, hidden, unprotect, packet.ToOffsetBuffer().Array.SequenceEqual(rtp));
            }
            // Always returns 0; the printed lines carry the results.
            return 0;
        }
    }
}
