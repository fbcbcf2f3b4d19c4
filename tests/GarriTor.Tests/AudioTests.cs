/*
 * Tests for the audio encoders and decoders: which encoder the factory returns for each codec, how
 * encoders cut PCM into packets and time them from byte counts, an Opus round trip, the layout of
 * Vorbis private data, G.711 speech coding, and the rules for setting a codec on the speech
 * encoder and decoder. The helpers build 16-bit configurations and inputs, then drain an output
 * queue into an array. Each test can then check the bytes and times of every packet.
 */
using System;
using System.Linq;
using System.Threading;
using GarriTor.Decoder;
using GarriTor.Encoder;
using GarriTor.Wave;
using Xunit;

namespace GarriTor.Tests
{
    public class AudioTests
    {
        /// <summary>
        /// Every encoder test builds its format here with 16-bit samples, so one second of audio is
        /// rate × channels × 2 bytes, and the expected times below are worked out from that figure.
        /// </summary>
        static AudioEncoderConfiguration Pcm(int rate, int channels) =>
            new AudioEncoderConfiguration { Samplerate = rate, Channels = channels, BitsPerSample = 16 };

        /// <summary>
        /// Byte i is i × 7 cut down to a byte, so neighbouring bytes differ and comparing a slice
        /// of the input shows which part of it ended up in a packet.
        /// </summary>
        static byte[] Ramp(int length) => Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray();

        /// <summary>
        /// BitConverter turns each short into two bytes in the machine's byte order, which is
        /// little-endian on the usual platforms and matches the expected PCM bytes in the speech
        /// test.
        /// </summary>
        static byte[] Samples(params short[] samples) => samples.SelectMany(BitConverter.GetBytes).ToArray();

        /// <summary>
        /// Calls TryTake until it reports nothing left, so the result holds every buffer produced
        /// so far in queue order and the queue is empty afterwards.
        /// </summary>
        static MediaBuffer<byte>[] Take(MediaBufferCollection<MediaBuffer<byte>> queue)
        {
            var taken = new System.Collections.Generic.List<MediaBuffer<byte>>();
            while (queue.TryTake(out var item)) taken.Add(item);
            return taken.ToArray();
        }

        /// <summary>
        /// Copies only the Offset/Count window of the buffer's array, so buffers that point into a
        /// larger array compare by their own contents.
        /// </summary>
        static byte[] Bytes(MediaBuffer<byte> b) => b.Buffer.Array.Skip(b.Buffer.Offset).Take(b.Buffer.Count).ToArray();

        /// <summary>
        /// WMA Standard is expected to get the WMA Pro encoder and report WMA Pro as its codec,
        /// while FLAC has no encoder and the factory returns null.
        /// </summary>
        [Theory]
        [InlineData(Codec.AudioCodecWMAStandard, typeof(WMAProEncoder), Codec.AudioCodecWMAPro)]
        [InlineData(Codec.AudioCodecWMAPro, typeof(WMAProEncoder), Codec.AudioCodecWMAPro)]
        [InlineData(Codec.AudioCodecAAC_LC, typeof(AACEncoder), Codec.AudioCodecAAC_LC)]
        [InlineData(Codec.AudioCodecMP3, typeof(MP3Encoder), Codec.AudioCodecMP3)]
        [InlineData(Codec.AudioCodecVorbis, typeof(VorbisEncoder), Codec.AudioCodecVorbis)]
        [InlineData(Codec.AudioCodecOpus, typeof(OpusEncoder), Codec.AudioCodecOpus)]
        [InlineData(Codec.SpeechCodecPCMALAW, typeof(SpeechAudioEncoder), Codec.SpeechCodecPCMALAW)]
        [InlineData(Codec.AudioCodecFLAC, null, Codec.None)]
        public void Factory_CreatesTheEncoderOfEachCodec(Codec codec, Type expected, Codec reported)
        {
            // A using block accepts a null resource, so the FLAC case needs no separate branch,
            // and the null-conditional call compares null with the expected null type.
            using (var encoder = (AAudioEncoderBase)AudioEncoderFactory.CreateEncoder(codec))
            {
                Assert.Equal(expected, encoder?.GetType());
                if (encoder != null) Assert.Equal(reported, encoder.Codec);
            }
        }

        [Fact]
        public void Mp3_TransformDrainsEveryWholeFrameAndFailsWhenNoneIsDue()
        {
            using (var mp3 = new MP3Encoder())
            {
                Assert.Equal(CodecOperationStatus.OK, mp3.Init(Pcm(8000, 1)).InitializationStatus);
                // At 8000 Hz mono 16-bit a 1152-sample frame is 2304 bytes and lasts 1152 / 8000 s
                // = 144 ms, so 5608 bytes make two frames with 1000 bytes kept back.
                byte[] pcm = Ramp(2304 * 2 + 1000); // two 1152-sample frames and a rest

                Assert.Equal(CodecOperationStatus.Success, mp3.Transform(new MediaBuffer<byte>(pcm)));
                var packets = Take(mp3.OutputQueue);
                Assert.Equal(2, packets.Length);
                Assert.Equal(pcm.Take(2304), Bytes(packets[0]));
                Assert.Equal(pcm.Skip(2304).Take(2304), Bytes(packets[1]));
                Assert.All(packets, p => Assert.True(p.IsKeyFrame));
                // The second frame starts where the first ends, at 144 ms, and ends at 2 × 144 =
                // 288 ms.
                Assert.Equal(TimeSpan.FromMilliseconds(144), packets[1].StartTime);
                Assert.Equal(TimeSpan.FromMilliseconds(288), packets[1].EndTime);

                // 1000 + 1000 bytes still make no frame: nothing to drain is an Error.
                Assert.Equal(CodecOperationStatus.Error, mp3.Transform(new MediaBuffer<byte>(new byte[1000])));
                Assert.Empty(Take(mp3.OutputQueue));
                // The 1000 + 1000 held bytes plus these 304 make exactly 2304, one more frame,
                // which starts at 288 ms where the last one ended.
                Assert.Equal(CodecOperationStatus.Success, mp3.Transform(new MediaBuffer<byte>(new byte[304])));
                Assert.Equal(TimeSpan.FromMilliseconds(288), Take(mp3.OutputQueue).Single().StartTime);
            }
        }

        [Theory]
        [InlineData(Codec.AudioCodecWMAPro)]
        [InlineData(Codec.AudioCodecAAC_LC)]
        [InlineData(Codec.AudioCodecVorbis)]
        public void PlainEncoders_HandOnEachInputWithTimesFromItsLength(Codec codec)
        {
            // WMA Pro, AAC and Vorbis are expected to pass each input through as one packet, timed
            // by its byte length.
            using (var encoder = (AAudioEncoderBase)AudioEncoderFactory.CreateEncoder(codec))
            {
                Assert.Equal(CodecOperationStatus.OK, encoder.Init(Pcm(8000, 2)).InitializationStatus);
                // At 8000 Hz stereo 16-bit the rate is 32000 bytes per second, so this 3200-byte
                // first input covers 100 ms and the second packet starts there.
                encoder.Transform(new MediaBuffer<byte>(Ramp(3200)));
                // The OffsetBuffer window starts at index 2 and holds 6 bytes, and the packet is
                // expected to carry just those bytes.
                Assert.Equal(CodecOperationStatus.Success, encoder.Transform(new MediaBuffer<byte>(new OffsetBuffer<byte>(Ramp(10), 2, 6))));
                var packets = Take(encoder.OutputQueue);
                Assert.Equal(Ramp(10).Skip(2).Take(6), Bytes(packets[1]));
                Assert.Equal(TimeSpan.FromMilliseconds(100), packets[1].StartTime);
                // An empty input gives Error, and Init refuses a zero sample rate with INIT_ERROR.
                Assert.Equal(CodecOperationStatus.Error, encoder.Transform(new MediaBuffer<byte>(new byte[0])));
                Assert.Equal(CodecOperationStatus.INIT_ERROR, encoder.Init(Pcm(0, 2)).InitializationStatus);
            }
        }

        [Fact]
        public void Dts_DecodesWithTimesFromItsFormat()
        {
            using (var dts = new DTSDecoder())
            {
                // 48000 Hz stereo 16-bit is 192000 bytes per second, so the 1920-byte input
                // matches the 10 ms span expected on the decoded buffer.
                var config = new AudioDecoderConfiguration { Channels = 2, Samplerate = 48000, BitsPerSample = 16 };
                Assert.Equal(CodecOperationStatus.OK, dts.Init(config).InitializationStatus);
                Assert.Equal(CodecOperationStatus.Success, dts.Transform(new MediaBuffer<byte>(Ramp(1920))));
                MediaBuffer<byte> decoded = Take(dts.OutputQueue).Single();
                Assert.Equal(TimeSpan.FromMilliseconds(10), decoded.EndTime - decoded.StartTime);
            }
        }

        [Fact]
        public void Opus_RoundTripThroughConcentus()
        {
            // At 16000 Hz mono a 20 ms packet is 320 samples, or 640 raw bytes, so 1120 samples
            // fill three packets (960 samples) and leave 160 samples behind.
            var config = new OpusAudioEncoderConfiguration
            {
                Application = OpusApplication.OPUS_APPLICATION_VOIP, BitrateMode = BitrateMode.CBR,
                Bitrate = 32000, BitsPerSample = 16, Channels = 1, Samplerate = 16000,
            };
            // 70 ms of a 200 Hz tone: three 20 ms packets, 10 ms held back.
            short[] tone = Enumerable.Range(0, 1120).Select(i => (short)(8000 * Math.Sin(2 * Math.PI * 200 * i / 16000))).ToArray();

            using (var encoder = new OpusEncoder())
            using (var decoder = new OpusDecoder())
            {
                Assert.Equal(CodecOperationStatus.OK, encoder.Init(config).InitializationStatus);
                Assert.Equal(CodecOperationStatus.OK, decoder.Init(new OpusAudioDecoderConfiguration(config)).InitializationStatus);
                Assert.Equal(CodecOperationStatus.Success, encoder.Transform(new MediaBuffer<byte>(Samples(tone))));
                var packets = Take(encoder.OutputQueue);
                Assert.Equal(3, packets.Length);
                // Each packet must be smaller than the 640 raw bytes it came from, which shows the
                // encoder compressed the audio at 32 kbit/s CBR.
                Assert.All(packets, p => Assert.True(p.Buffer.Count < 640));

                foreach (var packet in packets)
                    Assert.Equal(CodecOperationStatus.Success, decoder.Transform(packet));
                var pcm = Take(decoder.OutputQueue);
                // Each decoded buffer is 640 bytes, 320 samples or 20 ms, so the third one starts
                // at 2 × 20 = 40 ms.
                Assert.All(pcm, b => Assert.Equal(640, b.Buffer.Count));
                Assert.Equal(TimeSpan.FromMilliseconds(40), pcm[2].StartTime);
                // A nonzero byte in the third buffer shows the tone came back instead of silence.
                Assert.Contains(pcm[2].Buffer.Array, b => b != 0);
                // Pitch period of 200 Hz at 48 kHz.
                Assert.Equal(240, decoder.GetPitch());
            }
        }

        [Theory]
        [InlineData(16000, 1, true)]
        [InlineData(44100, 1, false)]
        public void VoiceActivityDetection_InitNeedsARateOpusTakes(int rate, int channels, bool ok)
        {
            // 16000 Hz is one of the rates Opus works at (8, 12, 16, 24 and 48 kHz) and 44100 is
            // not, so Init is expected to return false for it.
            var config = new AudioDecoderConfiguration { Samplerate = rate, Channels = channels };
            Assert.Equal(ok, new VoiceActivityDetection().Init(config));
        }

        [Fact]
        public void Vorbis_PrivateDataIsWrittenOnceAndTakenApart()
        {
            byte[] data;
            using (var encoder = new VorbisEncoder())
            {
                encoder.Init(Pcm(44100, 2));
                var info = encoder.GetDecoderConfigurationInfo();
                // Assert.Same on the arrays shows the second call returns the same buffer instead
                // of building the private data again.
                Assert.Same(info.Buffer.Array, encoder.GetDecoderConfigurationInfo().Buffer.Array);
                data = Bytes(info);
            }
            // Lead byte, laced lengths 30 and 33, then the identification header.
            Assert.Equal(new byte[] { 2, 30, 33, 1, (byte)'v' }, data.Take(5));
            // In the Vorbis identification header the channel count sits at byte 11 and the
            // little-endian sample rate at byte 12, after the packet type, "vorbis" and a
            // four-byte version. The 3 skips the lead byte and the two lengths.
            Assert.Equal(2, data[3 + 11]);
            Assert.Equal(44100, BitConverter.ToInt32(data, 3 + 12));
            // The third packet begins after the 30-byte identification header and the 33-byte
            // comment header, and its type byte 5 marks the setup header.
            Assert.Equal(5, data[3 + 30 + 33]);

            using (var decoder = new VorbisDecoder())
            {
                var config = new AudioDecoderConfiguration { DecoderSpecificData = new MediaBuffer<byte>(data) };
                Assert.Equal(CodecOperationStatus.OK, decoder.Init(config).InitializationStatus);
                // 44100 Hz stereo 16-bit is 176400 bytes per second, so 17640 bytes matches the
                // 100 ms span expected on the decoded buffer.
                decoder.Transform(new MediaBuffer<byte>(Ramp(17640)));
                MediaBuffer<byte> decoded = Take(decoder.OutputQueue).Single();
                Assert.Equal(TimeSpan.FromMilliseconds(100), decoded.EndTime - decoded.StartTime);
            }
        }

        [Theory]
        [InlineData(2)]   // the comment length is cut off
        [InlineData(40)]  // the lengths run past the end
        public void Vorbis_DecoderRefusesTruncatedPrivateData(int length)
        {
            byte[] data;
            using (var encoder = new VorbisEncoder())
            {
                encoder.Init(Pcm(8000, 1));
                // The cut is taken from valid private data for 8000 Hz mono, so the truncation
                // alone must make Init fail.
                data = Bytes(encoder.GetDecoderConfigurationInfo()).Take(length).ToArray();
            }
            using (var decoder = new VorbisDecoder())
            {
                var config = new AudioDecoderConfiguration { DecoderSpecificData = new MediaBuffer<byte>(data) };
                Assert.Equal(CodecOperationStatus.INIT_ERROR, decoder.Init(config).InitializationStatus);
            }
        }

        /// <summary>
        /// The samples 0, 32767, -32768, 1000 and -1000 pass through unchanged as little-endian
        /// PCM, and become one G.711 byte each under mu-law and A-law, for example silence as 0xFF
        /// and 0xD5.
        /// </summary>
        [Theory]
        [InlineData(Codec.SpeechCodecPCM, new byte[] { 0, 0, 0xFF, 0x7F, 0, 0x80, 0xE8, 0x03, 0x18, 0xFC })]
        [InlineData(Codec.SpeechCodecPCMMULAW, new byte[] { 0xFF, 0x80, 0x00, 0xCE, 0x4E })]
        [InlineData(Codec.SpeechCodecPCMALAW, new byte[] { 0xD5, 0xAA, 0x2A, 0xFA, 0x7A })]
        public void Speech_EncodesPcmMuLawAndALaw(Codec codec, byte[] expected)
        {
            using (var encoder = (AAudioEncoderBase)AudioEncoderFactory.CreateEncoder(codec))
            {
                Assert.Equal(CodecOperationStatus.OK, encoder.Init(Pcm(8000, 1)).InitializationStatus);
                var input = new MediaBuffer<byte>(Samples(0, 32767, -32768, 1000, -1000), TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(20));
                Assert.Equal(CodecOperationStatus.Success, encoder.Transform(input));
                var coded = Take(encoder.OutputQueue).Single();
                Assert.Equal(expected, Bytes(coded));
                // The coded buffer is expected to keep the input's start of 2 s and its 20 ms
                // span.
                Assert.Equal(TimeSpan.FromSeconds(2), coded.StartTime);
                Assert.Equal(TimeSpan.FromMilliseconds(20), coded.EndTime - coded.StartTime);
            }
        }

        [Fact]
        public void SpeechEncoder_SetCodecAndInitRules()
        {
            using (var encoder = new SpeechEncoder())
            {
                Assert.Equal(SpeechStreamType.STREAM_TYPE_NORMAL, encoder.StreamType);
                // Init throws InvalidOperationException while no codec has been set.
                Assert.Throws<InvalidOperationException>(() => encoder.Init());

                // 41 keeps the codec set before it.
                encoder.SetCodec(Codec.SpeechCodecPCMMULAW);
                encoder.SetCodec((Codec)41);
                Assert.Equal((Codec)41, encoder.GetCodec());
                // Two zero bytes are one silent sample and 0xFF is its mu-law code, so encoding
                // still uses mu-law even though GetCodec reports 41.
                Assert.Equal(new byte[] { 0xFF }, encoder.EncodeToBuffer(new MediaBuffer<byte>(new byte[2])).Buffer.Array);

                // Init waits for the lock all speech encoders share.
                bool initialised = false;
                var init = new Thread(() => initialised = encoder.Init());
                // While the test holds the shared lock, Join(200) returns false because Init is
                // blocked. Once the lock is released, Init completes and returns true.
                lock (SpeechCodecFactory.GetEncoderSync())
                {
                    init.Start();
                    Assert.False(init.Join(200));
                }
                init.Join();
                Assert.True(initialised);

                // NONE still counts as set: Init runs and fails, and nothing is encoded.
                encoder.SetCodec(Codec.SpeechCodecNone);
                Assert.False(encoder.Init());
                Assert.Null(encoder.EncodeToBuffer(new MediaBuffer<byte>(new byte[2])));
            }
        }

        [Fact]
        public void SpeechDecoder_DecodesAndSetsItsCodecOnce()
        {
            using (var decoder = new SpeechDecoder())
            {
                // With a null configuration G.729 is refused with InvalidOperationException.
                // Mu-law without a configuration must throw exactly Exception, since Assert.Throws
                // matches the exact type.
                Assert.Throws<InvalidOperationException>(() => decoder.SetCodec(Codec.SpeechCodecG729, (ISpeechDecoderSpecificConfiguration)null));
                Assert.Throws<Exception>(() => decoder.SetCodec(Codec.SpeechCodecPCMMULAW));
                decoder.SetCodec(Codec.SpeechCodecG729, new SpeechDecoderCodecSpecificValue());
                Assert.Equal(Codec.SpeechCodecG729, decoder.GetCodec());
                // After one successful SetCodec any further call throws, so each decoder gets its
                // codec only once.
                Assert.Throws<InvalidOperationException>(() => decoder.SetCodec(Codec.SpeechCodecG729));

                Assert.Equal(SpeechStreamType.STREAM_TYPE_NORMAL, decoder.StreamType);
                Assert.Equal(64000, decoder.Bitrate);
                decoder.MaximumInputDataLength = 160;
                Assert.Equal(160, decoder.MaximumInputDataLength);

                // Decode is expected to return the OffsetBuffer's window, bytes 3 and 4 from index
                // 2, as a two-byte array, and to return null for empty input.
                Assert.Equal(new byte[] { 3, 4 }, decoder.Decode(new OffsetBuffer<byte>(new byte[] { 1, 2, 3, 4, 5 }, 2, 2)).Array);
                Assert.Null(decoder.Decode(new OffsetBuffer<byte>(new byte[0])));
            }
        }
    }
}
