/*
 * Checks the base buffer type and small helpers: slicing and pinning through OffsetBuffer,
 * metadata copying between media buffers, tick-exact conversion from seconds, the rule for when
 * Precondition throws, and which codecs count as speech.
 */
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
            // A 3-byte window starting at index 2: indexer positions count from the offset, so [0]
            // is 12 and [2] is 14.
            var buffer = new MediaBuffer<byte>(new OffsetBuffer<byte>(data, 2, 3));

            Assert.Equal(12, buffer.Buffer[0]);
            Assert.Equal(14, buffer.Buffer[2]);

            // Pin yields the address of the window's first element, not of the array, so writing
            // at p + 1 lands in data[3]; Unpin sits in finally so a failed assert still releases
            // the pin.
            IntPtr p = buffer.Buffer.Pin();
            try
            {
                Assert.Equal(12, Marshal.ReadByte(p));
                Assert.Equal(14, Marshal.ReadByte(p, 2));
                Marshal.WriteByte(p, 1, 99);
            }
            finally
            {
                buffer.Buffer.Unpin();
            }

            Assert.Equal(99, data[3]);
        }

        [Fact]
        public void CopyMetaDataFrom_CopiesTimesAndKeyFlagButNotData()
        {
            // The third constructor argument is a duration: start 100 ticks plus 50 gives the end
            // of 150 checked below.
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
            // Metadata only: the target keeps its own single byte.
            Assert.Equal(new byte[] { 1 }, target.Buffer.Array);
        }

        [Theory]
        [InlineData(0.0001234, 1234L)]       // below a millisecond
        [InlineData(1.0 / 3.0, 3333333L)]    // to the nearest tick
        [InlineData(0.57, 5700000L)]         // 0.57 * 1e7 is 5699999.999999999
        public void SecondsToTimeSpanAccurate_IsTickAccurate(double seconds, long ticks)
        {
            // Plain truncation would turn 0.57 s into 5699999 ticks; the conversion must round to
            // the nearest tick.
            Assert.Equal(ticks, seconds.SecondsToTimeSpanAccurate().Ticks);
        }

        [Fact]
        public void Precondition_ThrowsItsMessageOnlyWhenFalse()
        {
            Precondition.Evaluate(true, "not thrown");

            // Only a false condition throws, as InvalidOperationException carrying the given
            // message unchanged.
            var e = Assert.Throws<InvalidOperationException>(() => Precondition.Evaluate(false, "Failed to initialize decoder."));
            Assert.Equal("Failed to initialize decoder.", e.Message);
        }

        [Theory]
        [InlineData(Codec.SpeechCodecPCMMULAW, true)]
        [InlineData(Codec.SpeechCodecSiren, true)]
        [InlineData(Codec.I420, false)]
        [InlineData(Codec.AudioCodecWMAVoice, false)]
        public void IsSpeechCodec_TakesTheSpeechRange(Codec codec, bool speech)
        {
            Assert.Equal(speech, CodecHelper.IsSpeechCodec(codec));
        }
    }
}
