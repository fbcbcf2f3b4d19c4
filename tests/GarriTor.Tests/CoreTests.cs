using System;
using System.Runtime.InteropServices;
using GarriTor;
using GarriTor.Helpers;
using Xunit;

namespace GarriTor.Tests
{
    public class CoreTests
    {
        [Fact]
        public void MediaBuffer_OverSlice_ReadsAndPinsFromTheOffset()
        {
            var data = new byte[] { 10, 11, 12, 13, 14, 15 };
            var buffer = new MediaBuffer<byte>(new OffsetBuffer<byte>(data, 2, 3));

            Assert.Equal(3, buffer.Buffer.Count);
            Assert.Equal(2, buffer.Buffer.Offset);
            Assert.Same(data, buffer.Buffer.Array);
            Assert.Equal(12, buffer.Buffer[0]);
            Assert.Equal(14, buffer.Buffer[2]);

            IntPtr p = buffer.Buffer.Pin();
            try
            {
                Assert.Equal(12, Marshal.ReadByte(p));
                Assert.Equal(14, Marshal.ReadByte(p, 2));
                // A second pin before Unpin gives the same address.
                Assert.Equal(p, buffer.Buffer.Pin());
                Marshal.WriteByte(p, 1, 99);
            }
            finally
            {
                buffer.Buffer.Unpin();
            }

            Assert.Equal(99, data[3]);
            // Unpin twice is harmless, and a buffer can be pinned again.
            buffer.Buffer.Unpin();
            Assert.NotEqual(IntPtr.Zero, buffer.Buffer.Pin());
            buffer.Buffer.Unpin();
        }

        [Fact]
        public void MediaBuffer_OfWholeArrayOrSize_StartsAtZero()
        {
            var fromArray = new MediaBuffer<byte>(new byte[] { 1, 2 });
            var sized = new MediaBuffer<byte>(4);

            Assert.Equal(0, fromArray.Buffer.Offset);
            Assert.Equal(2, fromArray.Buffer.Count);
            Assert.Equal(new byte[4], sized.Buffer.Array);
        }

        [Fact]
        public void MediaBuffer_ThirdTimeIsTheDuration()
        {
            var buffer = new MediaBuffer<byte>(new byte[1], TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(20));

            Assert.Equal(TimeSpan.FromSeconds(2), buffer.StartTime);
            Assert.Equal(TimeSpan.FromMilliseconds(2020), buffer.EndTime);
            Assert.Equal(TimeSpan.FromMilliseconds(20), buffer.Duration);
        }

        [Fact]
        public void CopyMetaDataFrom_CopiesTimesAndKeyFlagButNotData()
        {
            var source = new MediaBuffer<byte>(new byte[] { 7, 7 }, TimeSpan.FromTicks(100), TimeSpan.FromTicks(50))
            {
                IsKeyFrame = true,
                ProcessingTime = TimeSpan.FromTicks(3),
            };
            var target = new MediaBuffer<byte>(new byte[] { 1 });

            MediaBuffer<byte> result = target.CopyMetaDataFrom(source);

            Assert.Same(target, result);
            Assert.Equal(TimeSpan.FromTicks(100), target.StartTime);
            Assert.Equal(TimeSpan.FromTicks(150), target.EndTime);
            Assert.Equal(TimeSpan.FromTicks(3), target.ProcessingTime);
            Assert.True(target.IsKeyFrame);
            Assert.Equal(new byte[] { 1 }, target.Buffer.Array);
        }

        [Theory]
        [InlineData(0.0, 0L)]
        [InlineData(1.5, 15000000L)]
        [InlineData(0.0001234, 1234L)]       // below a millisecond
        [InlineData(1.0 / 3.0, 3333333L)]    // to the nearest tick
        [InlineData(0.57, 5700000L)]         // 0.57 * 1e7 is 5699999.999999999
        [InlineData(0.1234567, 1234567L)]
        [InlineData(-0.5, -5000000L)]
        [InlineData(3600.0000001, 36000000001L)]
        public void SecondsToTimeSpanAccurate_IsTickAccurate(double seconds, long ticks)
        {
            Assert.Equal(ticks, seconds.SecondsToTimeSpanAccurate().Ticks);
            Assert.Equal(ticks, NumberExtensions.SecondsToTimeSpanAccurate(seconds).Ticks);
        }

        [Fact]
        public void Precondition_ThrowsItsMessageOnlyWhenFalse()
        {
            Precondition.Evaluate(true, "not thrown");

            var e = Assert.Throws<InvalidOperationException>(() => Precondition.Evaluate(false, "Failed to initialize decoder."));
            Assert.Equal("Failed to initialize decoder.", e.Message);
        }

        [Theory]
        [InlineData(Codec.SpeechCodecPCMMULAW, true)]
        [InlineData(Codec.SpeechCodecG723, true)]
        [InlineData(Codec.SpeechCodecNone, true)]
        [InlineData(Codec.SpeechCodecAMRNarrowband, true)]
        [InlineData(Codec.SpeechCodecSiren, true)]
        [InlineData((Codec)41, true)]
        [InlineData(Codec.None, false)]
        [InlineData(Codec.H264, false)]
        [InlineData(Codec.I420, false)]
        [InlineData(Codec.AudioCodecWMAVoice, false)]
        [InlineData(Codec.AudioCodecOpus, false)]
        public void IsSpeechCodec_TakesTheSpeechRange(Codec codec, bool speech)
        {
            Assert.Equal(speech, CodecHelper.IsSpeechCodec(codec));
        }

        [Theory]
        [InlineData(Codec.V34, Codec.H263, 20)]
        [InlineData(Codec.MPEG4V, Codec.MPEG4, 23)]
        [InlineData(Codec.H264, Codec.H264, 22)]
        [InlineData(Codec.SpeechCodecG723, Codec.SpeechCodecG723, 48)]
        [InlineData(Codec.AudioCodecMP3, Codec.AudioCodecMP3, 49)]
        public void Codec_NamesOfOneFormatShareTheNumberTheFilesCast(Codec name, Codec other, int number)
        {
            Assert.Equal(other, name);
            Assert.Equal((Codec)number, name);
        }
    }
}
