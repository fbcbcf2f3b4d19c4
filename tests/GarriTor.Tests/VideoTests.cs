/*
 * Tests the video codecs by checking their results. Frame-type prediction scans the bytes for
 * start codes. The decoder factory builds a decoder from a codec or from a track. The H264 and
 * H265 decoders are initialised, and the H264 encoder picks its engine. Every encoder also gets a
 * key-frame pattern check and an encode-then-decode round trip. Inputs come from Unit, which wraps
 * bytes in a timed buffer, and At, which places a byte pattern at a chosen index. Each test builds
 * its own codecs inside using blocks, so only the static HvcC bytes and the Encoders table are
 * shared. The tests always call Init before Transform and take outputs from OutputQueue in the
 * order they were fed in.
 */
using System;
using System.Linq;
using System.Reflection;
using GarriTor;
using GarriTor.Container.MP4;
using GarriTor.Decoder;
using GarriTor.Encoder;
using Xunit;

namespace GarriTor.Tests
{
    public class VideoTests
    {
        const CodecOperationStatus OK = CodecOperationStatus.OK;

        /// <summary>
        /// Every unit starts at tick 400 and, as the tests' end-time checks show, ends at tick 733
        /// (400 + 333), so output timing can be compared with fixed values.
        /// </summary>
        static MediaBuffer<byte> Unit(params byte[] data)
        {
            return new MediaBuffer<byte>(data, TimeSpan.FromTicks(400), TimeSpan.FromTicks(333));
        }

        /// <summary>
        /// Prefixes offset zero bytes, so At(20, 0, 0, 0x80) puts the pattern's first byte at index
        /// 20; the tests use this to probe how far a scan reaches.
        /// </summary>
        static byte[] At(int offset, params byte[] data)
        {
            return new byte[offset].Concat(data).ToArray();
        }

        /// <summary>
        /// The result depends on the bytes after 0, 0, 0x80: 0x02, 0x08 gives Header and 0x06, 0x0A
        /// one byte later gives Inter. 0x7F in place of 0x80 gives None, and so does a buffer that
        /// ends right after the start code.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0, 0, 0x80, 0x02, 0x08, 9 }, VideoFrameType.Header)]
        [InlineData(new byte[] { 7, 0, 0, 0x80, 0x06, 0x0A, 9 }, VideoFrameType.Inter)]
        [InlineData(new byte[] { 0, 0, 0x7F, 0, 2, 9 }, VideoFrameType.None)]
        [InlineData(new byte[] { 0, 0, 0x80, 0 }, VideoFrameType.None)]
        public void H263_PredictsFromThePictureStartCode(byte[] data, VideoFrameType expected)
        {
            using (var decoder = new H263Decoder())
                Assert.Equal(expected, decoder.Predict(Unit(data)));
        }

        /// <summary>
        /// In a standard MPEG-4 stream the top two bits of the byte after 00 00 01 B6 are the VOP
        /// coding type. 0x00 gives 00 (I), 0x7F gives 01 (P), 0x80 gives 10 (B) and 0xC0 gives 11
        /// (S).
        /// </summary>
        [Theory]
        [InlineData(0x00, VideoFrameType.I)]
        [InlineData(0x7F, VideoFrameType.P)]
        [InlineData(0x80, VideoFrameType.B)]
        [InlineData(0xC0, VideoFrameType.S)]
        public void MPEG4_PredictsFromTheVopCodingType(byte vopByte, VideoFrameType expected)
        {
            using (var decoder = new MPEG4Decoder())
            {
                // The 30 zero bytes of padding put the start code past index 20, the limit the
                // H263 and H264 scans are held to below, so the MPEG4 search shows no such limit
                // here.
                Assert.Equal(expected, decoder.Predict(Unit(At(30, 0, 0, 1, 0xB6, vopByte))));
                // Without a VOP start code, or with no byte after it, nothing is found.
                Assert.Equal(VideoFrameType.N, decoder.Predict(Unit(0, 0, 1, 0xB3, vopByte)));
                Assert.Equal(VideoFrameType.N, decoder.Predict(Unit(0, 0, 1, 0xB6)));
            }
        }

        /// <summary>
        /// The low five bits of the NAL header byte give the H.264 NAL type: 0x41 is type 1 (P),
        /// 0x65 is type 5 (IDR), and 0x67, 0x68 and 0x6D are types 7, 8 and 13. Both three- and
        /// four-byte start codes are accepted. A header with no byte after it gives None.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0, 0, 1, 0x41, 9 }, VideoFrameType.PredictedFrame)]
        [InlineData(new byte[] { 0, 0, 0, 1, 0x65, 9 }, VideoFrameType.IFrame)]
        [InlineData(new byte[] { 0, 0, 0, 1, 0x67, 9 }, VideoFrameType.DependentFrame)]
        [InlineData(new byte[] { 0, 0, 1, 0x68, 9 }, VideoFrameType.DependentFrame)]
        [InlineData(new byte[] { 0, 0, 1, 0x6D, 9 }, VideoFrameType.DependentFrame)]
        // An unknown NAL type decides too: the IDR slice after it is not reached.
        [InlineData(new byte[] { 0, 0, 1, 0x06, 0, 0, 1, 0x65, 9 }, VideoFrameType.None)]
        [InlineData(new byte[] { 0, 0, 1, 0x65 }, VideoFrameType.None)]
        [InlineData(new byte[] { 9, 9, 9, 9, 9, 9 }, VideoFrameType.None)]
        public void H264_BothEnginesPredictFromTheFirstNalHeader(byte[] data, VideoFrameType expected)
        {
            using (var software = new H264DecoderSoftware())
            using (var accelerated = new H264DecoderAccelerated())
            using (var decoder = new H264Decoder())
            {
                // The H264Decoder wrapper is initialised before it predicts, while the two engines
                // are called directly without Init; all three must agree on every case.
                decoder.Init(new H264VideoDecoderConfiguration());
                Assert.Equal(expected, software.Predict(Unit(data)));
                Assert.Equal(expected, accelerated.Predict(Unit(data)));
                Assert.Equal(expected, decoder.Predict(Unit(data)));
            }
        }

        /// <summary>
        /// A start code found at index 20 still counts, but one at index 21 does not, so the scans
        /// try at most 21 start positions.
        /// </summary>
        [Fact]
        public void H263_H264_ScanOnlyTheFirst21Offsets()
        {
            using (var h263 = new H263Decoder())
            using (var h264 = new H264DecoderSoftware())
            {
                Assert.Equal(VideoFrameType.Inter, h263.Predict(Unit(At(20, 0, 0, 0x80, 0, 2))));
                Assert.Equal(VideoFrameType.None, h263.Predict(Unit(At(21, 0, 0, 0x80, 0, 2))));
                Assert.Equal(VideoFrameType.IFrame, h264.Predict(Unit(At(20, 0, 0, 1, 0x65, 9))));
                Assert.Equal(VideoFrameType.None, h264.Predict(Unit(At(21, 0, 0, 1, 0x65, 9))));
            }
        }

        /// <summary>
        /// These bytes form an H.264 P-slice header, yet each of the three decoders answers with
        /// its fixed intra type, which shows they ignore the data.
        /// </summary>
        [Fact]
        public void H265_VC1_AV1_ReportTheirFixedTypes()
        {
            var unit = Unit(0, 0, 1, 0x41, 9);
            using (var h265 = new H265Decoder())
            using (var vc1 = new VC1Decoder())
            using (var av1 = new AV1Decoder())
            {
                Assert.Equal(VideoFrameType.I, h265.Predict(unit));
                Assert.Equal(VideoFrameType.Video_Frame_Intra, vc1.Predict(unit));
                Assert.Equal(VideoFrameType.I, av1.Predict(unit));
            }
        }

        /// <summary>
        /// RGB maps to NullVideoDecoder. Each decoder passes the bytes through unchanged: one
        /// output per Transform, in input order, keeping the start and end times, and the queue is
        /// empty after both are taken.
        /// </summary>
        [Theory]
        [InlineData(Codec.V34, typeof(H263Decoder))]
        [InlineData(Codec.MPEG4V, typeof(MPEG4Decoder))]
        [InlineData(Codec.H264, typeof(H264Decoder))]
        [InlineData(Codec.H265, typeof(H265Decoder))]
        [InlineData(Codec.VC1, typeof(VC1Decoder))]
        [InlineData(Codec.VP8, typeof(VP8Decoder))]
        [InlineData(Codec.VP9, typeof(VP9Decoder))]
        [InlineData(Codec.AV1, typeof(AV1Decoder))]
        [InlineData(Codec.RGB, typeof(NullVideoDecoder))]
        public void Factory_MakesTheDecoderOfEachCodec_WhichDecodesEachUnitToOneBuffer(Codec codec, Type expected)
        {
            using (var decoder = VideoDecoderFactory.CreateDecoder(codec))
            {
                Assert.IsType(expected, decoder);
                // A plain VideoDecoderConfiguration, not a codec-specific one, is enough for every
                // decoder here, H264Decoder included.
                var configuration = decoder.Init(new VideoDecoderConfiguration());
                Assert.Equal(OK, configuration.InitializationStatus);

                Assert.Equal(OK, decoder.Transform(Unit(0, 0, 1, 0x65, 1, 2, 3)));
                Assert.Equal(OK, decoder.Transform(Unit(0, 0, 1, 0x41, 4)));

                var first = decoder.OutputQueue.Take();
                Assert.Equal(new byte[] { 0, 0, 1, 0x65, 1, 2, 3 }, first.Buffer.Array);
                Assert.Equal(TimeSpan.FromTicks(400), first.StartTime);
                Assert.Equal(TimeSpan.FromTicks(733), first.EndTime);
                Assert.Equal(new byte[] { 0, 0, 1, 0x41, 4 }, decoder.OutputQueue.Take().Buffer.Array);
                Assert.Equal(0, decoder.OutputQueue.Count);
            }
        }

        /// <summary>
        /// RAW_IMAGE is accepted when the decoder comes from a track, and no Init is called before
        /// Transform, so the factory must have initialised it already.
        /// </summary>
        [Theory]
        [InlineData(Codec.V34)]
        [InlineData(Codec.MPEG4V)]
        [InlineData(Codec.H264)]
        [InlineData(Codec.H265)]
        [InlineData(Codec.RAW_IMAGE)]
        [InlineData(Codec.VC1)]
        [InlineData(Codec.VP8)]
        [InlineData(Codec.VP9)]
        [InlineData(Codec.AV1)]
        public void Factory_FromATrack_ReturnsAnInitialisedDecoder(Codec codec)
        {
            // Without Init, H264Decoder would have no engine to transform with.
            using (var decoder = VideoDecoderFactory.CreateDecoder(new TrackInfo { Codec = codec }))
            {
                Assert.Equal(OK, decoder.Transform(Unit(1, 2, 3)));
                Assert.Equal(new byte[] { 1, 2, 3 }, decoder.OutputQueue.Take().Buffer.Array);
            }
        }

        [Fact]
        public void Factory_FromATrackOfAnUnlistedCodec_ReturnsNull()
        {
            // A track whose codec is not a video codec gives null rather than an exception.
            Assert.Null(VideoDecoderFactory.CreateDecoder(new TrackInfo { Codec = Codec.AudioCodecMP3 }));
        }

        [Fact]
        public void H264Decoder_InitPicksTheSoftwareEngineHere_AndHandsOnTheBufferProvider()
        {
            using (var decoder = new H264Decoder())
            {
                // Before Init each read gives a new empty collection.
                Assert.Equal(0, decoder.OutputQueue.Count);
                // Until Init the property builds a fresh empty collection on each read, so two
                // reads are never the same object; after Init they are.
                Assert.NotSame(decoder.OutputQueue, decoder.OutputQueue);

                var provider = new LockableOffsetBufferProvider<OffsetBuffer<byte>>();
                decoder.SetBufferProvider(provider);
                // HardwareAccelerated is true, but the next asserts require the software engine to
                // be chosen.
                var configuration = new H264VideoDecoderConfiguration { HardwareAccelerated = true };
                Assert.Same(configuration, decoder.Init(configuration));
                Assert.Equal(OK, configuration.InitializationStatus);

                // The private fields decoder and ringBuffer are read by reflection, so renaming
                // either breaks this test. The provider set before Init must reach the engine made
                // during Init.
                var engine = typeof(H264Decoder).GetField("decoder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(decoder);
                Assert.IsType<H264DecoderSoftware>(engine);
                Assert.Same(provider, typeof(AVideoDecoderBase).GetField("ringBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(engine));
                Assert.Same(decoder.OutputQueue, decoder.OutputQueue);

                // A null unit is reported as FatalError rather than thrown.
                Assert.Equal(CodecOperationStatus.FatalError, decoder.Transform(null));
            }
        }

        // hvcC: 22 header bytes, then 2 arrays: one VPS, then an SPS and a PPS.
        static readonly byte[] HvcC = new byte[22].Concat(new byte[] {
            2,
            0xA0, 0, 1, 0, 2, 0x40, 0x01,
            0xA1, 0, 2, 0, 3, 0x42, 0x01, 0x07, 0, 1, 0x44 }).ToArray();

        /// <summary>
        /// The layout is traced as type byte, big-endian 16-bit NAL count, then per NAL a 16-bit
        /// length and its bytes. The first array holds one NAL of 2 bytes; the second holds two, of
        /// 3 and 1 bytes.
        /// </summary>
        [Fact]
        public void HevcRecord_ReadsEachNalOfEachArray()
        {
            var record = HevcDecoderConfigurationRecord.Create(HvcC);

            // Each NAL is a segment into a shared array, so it is cut out by Offset and Count
            // before comparing.
            var groups = record.NalGroups.Select(g => g.Nals.Select(n => n.Array.Skip(n.Offset).Take(n.Count).ToArray()));
            Assert.Equal(new[] { new[] { new byte[] { 0x40, 0x01 } }, new[] { new byte[] { 0x42, 0x01, 0x07 }, new byte[] { 0x44 } } }, groups);
        }

        [Fact]
        public void H265Decoder_InitWithAnHvcCRecord_IsOk_AndDecodes()
        {
            using (var decoder = new H265Decoder())
            {
                // The hvcC record is given as decoder-specific data together with two WPP threads;
                // Init must accept both and the decoder then passes units through.
                var configuration = new H265VideoDecoderConfiguration { WppWorkerThreads = 2, DecoderSpecificData = new DecoderSpecificData(HvcC) };
                Assert.Equal(OK, decoder.Init(configuration).InitializationStatus);
                Assert.Equal(OK, decoder.Transform(Unit(0, 0, 1, 0x26, 1)));
                Assert.Equal(new byte[] { 0, 0, 1, 0x26, 1 }, decoder.OutputQueue.Take().Buffer.Array);
            }
        }

        /// <summary>
        /// Exposes the protected engine field so tests can see which engine Init created and
        /// whether a later Init replaced it.
        /// </summary>
        class ProbeH264Encoder : H264Encoder
        {
            public APVideoEncoderBase Engine { get { return encoder; } }
        }

        /// <summary>
        /// Init returns the configuration it was given in all cases. A base encoder configuration
        /// and an undefined mode value 2 are flagged InvalidParameters and create no engine. The
        /// first valid Init creates the engine, and a second Init with another mode keeps it.
        /// </summary>
        [Fact]
        public void H264Encoder_Init_RejectsOtherConfigurations_AndMakesTheEngineOnce()
        {
            using (var encoder = new ProbeH264Encoder())
            {
                var other = new VideoEncoderConfiguration();
                Assert.Same(other, encoder.Init(other));
                Assert.Equal(CodecOperationStatus.InvalidParameters, other.InitializationStatus);
                var noMode = new H264VideoEncoderConfiguration { Mode = (H264EncoderMode)2 };
                Assert.Same(noMode, encoder.Init(noMode));
                Assert.Equal(CodecOperationStatus.InvalidParameters, noMode.InitializationStatus);
                Assert.Null(encoder.Engine);

                Assert.Equal(OK, encoder.Init(new H264VideoEncoderConfiguration { Mode = H264EncoderMode.Accelerated }).InitializationStatus);
                var engine = encoder.Engine;
                Assert.IsType<H264EncoderAccelerated>(engine);
                encoder.Init(new H264VideoEncoderConfiguration { Mode = H264EncoderMode.Software });
                Assert.Same(engine, encoder.Engine);
                Assert.Null(encoder.GetDecoderConfigurationInfo());
            }
            using (var encoder = new ProbeH264Encoder())
            {
                encoder.Init(new H264VideoEncoderConfiguration { Mode = H264EncoderMode.Software });
                Assert.IsType<H264EncoderSoftware>(encoder.Engine);
            }
        }

        /// <summary>
        /// Factories rather than instances, so each theory case gets a new encoder that is disposed
        /// at its end.
        /// </summary>
        public static TheoryData<Func<AVideoEncoderBase>, Codec> Encoders = new TheoryData<Func<AVideoEncoderBase>, Codec>
        {
            { () => new H263Encoder(), Codec.V34 },
            { () => new H264Encoder(), Codec.H264 },
            { () => new H265Encoder(), Codec.H265 },
            { () => new MPEG4Encoder(), Codec.MPEG4V },
            { () => new VC1Encoder(), Codec.VC1 },
            { () => new VP8Encoder(), Codec.VP8 },
            { () => new VP9Encoder(), Codec.VP9 },
        };

        /// <summary>
        /// H264Encoder is read directly; every other encoder is cast to APVideoEncoderBase, and one
        /// that is neither would throw InvalidCastException.
        /// </summary>
        static VideoFrameType LastType(AVideoEncoderBase encoder)
        {
            var h264 = encoder as H264Encoder;
            return h264 != null ? h264.LastEncodedFrameType : ((APVideoEncoderBase)encoder).LastEncodedFrameType;
        }

        [Theory]
        [MemberData(nameof(Encoders))]
        public void Encoder_MakesOneFramePerPicture_KeyFirstAndOnRequest(Func<AVideoEncoderBase> create, Codec codec)
        {
            using (var encoder = create())
            {
                Assert.Equal(codec, encoder.Codec);
                // Every encoder in the table accepts the H264 configuration type.
                Assert.Equal(OK, encoder.Init(new H264VideoEncoderConfiguration()).InitializationStatus);
                var keyRequest = Unit(7, 7);
                keyRequest.IsKeyFrame = true;

                // Select is lazy; ToList runs the pictures in order, so each Transform is followed
                // by the Take of its own frame.
                var frames = new[] { Unit(1, 2, 3), Unit(4, 5), keyRequest, Unit(8) }.Select(picture =>
                {
                    Assert.Equal(OK, encoder.Transform(picture));
                    var frame = encoder.OutputQueue.Take();
                    Assert.Equal(frame.IsKeyFrame ? VideoFrameType.IFrame : VideoFrameType.PredictedFrame, LastType(encoder));
                    return frame;
                }).ToList();

                // The first frame is a key frame on its own; the third is one only because its
                // input set IsKeyFrame.
                Assert.Equal(new[] { true, false, true, false }, frames.Select(f => f.IsKeyFrame));
                Assert.Equal(new byte[] { 4, 5 }, frames[1].Buffer.Array);
                Assert.Equal(TimeSpan.FromTicks(400), frames[1].StartTime);
                Assert.Equal(TimeSpan.FromTicks(733), frames[1].EndTime);
            }
        }

        [Theory]
        [MemberData(nameof(Encoders))]
        public void EncodeThenDecode_GivesThePicturesBack(Func<AVideoEncoderBase> create, Codec codec)
        {
            // Three 48-byte pictures hold values 0 to 47, 48 to 95 and 96 to 143, so any mix-up or
            // reordering shows.
            var pictures = Enumerable.Range(0, 3).Select(i => Enumerable.Range(0, 48).Select(j => (byte)(i * 48 + j)).ToArray()).ToList();
            using (var encoder = create())
            using (var decoder = VideoDecoderFactory.CreateDecoder(new TrackInfo { Codec = codec }))
            {
                encoder.Init(new H264VideoEncoderConfiguration());
                foreach (var picture in pictures)
                {
                    encoder.Transform(Unit(picture));
                    // Each encoded frame goes straight to the decoder; neither Transform result is
                    // checked here.
                    decoder.Transform(encoder.OutputQueue.Take());
                }

                Assert.Equal(pictures, pictures.Select(p => decoder.OutputQueue.Take().Buffer.Array));
            }
        }
    }
}
