/*
 * Exercises audio and screen capture and the picture helpers through their public calls. WaveInput
 * is driven two ways: pulled with WaitSamplesAvailable and GetNextSamples after Start, or pushed
 * through OnSamplesAvailable when a handler is attached before Start. For WaveInput the tests
 * check the bytes per transfer, whether a file or silence is delivered, and timestamps that run
 * back to back. DesktopCapture is checked for its screen format and its access-lost event. The
 * bitmap conversions are traced on tiny bitmaps whose bytes can be predicted by hand, including
 * padded rows and the gray blend arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GarriTor.Devices;
using GarriTor.Imaging;
using GarriTor.Wave;
using Xunit;

namespace GarriTor.Tests
{
    public class CaptureTests
    {
        /// <summary>
        /// Environment variable that points WaveInput at a raw PCM file; when it is set, the input
        /// plays that file back, while the second test, run without it, gets silence.
        /// </summary>
        const string WaveInFile = "GARRITOR_WAVEIN_FILE";

        /// <summary>
        /// Copies only the slice window, Offset through Offset + Count - 1, out of the backing
        /// array, so comparisons ignore bytes outside it; for Offset 2 and Count 3 over a 6-byte
        /// array it yields elements 2, 3 and 4.
        /// </summary>
        static byte[] Bytes(MediaBuffer<byte> b) { return b.Buffer.Array.Skip(b.Buffer.Offset).Take(b.Buffer.Count).ToArray(); }

        [Theory]
        [InlineData(16)]
        [InlineData(8)]
        public void WaveInputDeliversTheFileAsTimedPcmPacedByTheFormat(int bits)
        {
            // 3200 bytes whose values climb by 7 and wrap past 255, so any dropped, repeated or
            // reordered chunk changes the sequence; at 8000 Hz mono that is 10 buffers of 320
            // bytes at 16 bits, or 20 buffers of 160 bytes at 8 bits.
            byte[] pcm = Enumerable.Range(0, 3200).Select(i => (byte)(i * 7)).ToArray();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, pcm);
            // Set before the WaveInput exists; the finally block clears it and deletes the file so
            // tests that expect silence do not pick the file up.
            Environment.SetEnvironmentVariable(WaveInFile, file);
            try
            {
                using (var input = new WaveInput())
                {
                    List<AudioDeviceInfo> devices = input.Devices;
                    // Exactly two devices are listed, in this order: index uint.MaxValue first,
                    // then index 0.
                    Assert.Equal(new[] { uint.MaxValue, 0u }, devices.Select(d => d.Index));
                    input.SampleRate = 8000;
                    input.BitsPerSample = bits;
                    // The return is the transfer size in bytes: 20 ms at 8000 Hz is 160 samples,
                    // times 2 bytes at 16 bits gives 320 = 20 · 16, or times 1 byte at 8 bits
                    // gives 160 = 20 · 8.
                    Assert.Equal(20 * bits, input.SetTransferBufferSizeMilliseconds(20));
                    Assert.True(input.OpenDevice());
                    // Channels is never set, so this also checks that it defaults to mono.
                    Assert.Equal(new[] { 1, bits, 8000, 20 * bits }, new[] { input.Channels, input.BitsPerSample, input.SampleRate, input.TransferBufferSize });

                    // Timed from before Start so the wall-clock bound below covers the whole
                    // delivery.
                    var clock = Stopwatch.StartNew();
                    input.Start();
                    var buffers = new List<MediaBuffer<byte>>();
                    // Stops once the buffers add up to the whole file, or early if a wait runs a
                    // full second without data, which then shows up as a content mismatch below.
                    for (int got = 0; got < pcm.Length && input.WaitSamplesAvailable(1000); got += buffers.Last().Buffer.Count)
                        buffers.Add(input.GetNextSamples());
                    clock.Stop();
                    input.Stop();
                    input.CloseDevice();

                    // Joined, the collected buffers must equal the file byte for byte, with no
                    // padding or silence in any of them.
                    Assert.Equal(pcm, buffers.SelectMany(Bytes));
                    // Delivery is paced by the format rather than by how fast the file reads: 3200
                    // bytes are 200 ms of 16-bit audio and 400 ms of 8-bit audio, so 200 ms is a
                    // lower bound in both cases.
                    Assert.True(clock.ElapsedMilliseconds >= 200, buffers.Count + " buffers of 20 ms came in " + clock.ElapsedMilliseconds + " ms");
                    for (int i = 0; i < buffers.Count; i++)
                    {
                        var audio = Assert.IsType<AudioMediaBuffer>(buffers[i]);
                        Assert.Equal(new[] { 1, bits, 8000 }, new[] { audio.Channels, audio.BitsPerSample, audio.Samplerate });
                        // Timestamps come from the position in the stream, not the clock: buffer 3
                        // spans 60 to 80 ms.
                        Assert.Equal(TimeSpan.FromMilliseconds(20 * i), audio.StartTime);
                        Assert.Equal(TimeSpan.FromMilliseconds(20 * (i + 1)), audio.EndTime);
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable(WaveInFile, null);
                File.Delete(file);
            }
        }

        [Fact]
        public void WaveInputOpensListedDevicesOnlyRecordsSilenceWithoutAFileAndRefusesPullingOnceSubscribed()
        {
            using (var input = new WaveInput())
            {
                // Entry 1 is the device with index 0, the second entry checked in the first test.
                AudioDeviceInfo device = input.Devices[1];
                // Opening fails for a name that is not listed, and for a device whose index is not
                // in the list even when a name is given.
                Assert.False(input.OpenDevice("no such device"));
                Assert.False(input.OpenDevice(new AudioDeviceInfo { Name = "unplugged", Index = 5 }));
                // Opening by name and then by the device entry both succeed, so opening a device
                // that is already open is accepted.
                Assert.True(input.OpenDevice(device.Name));
                Assert.True(input.OpenDevice(device));
                // With sample rate and bit depth left at their defaults, 10 ms comes to 882 bytes;
                // the buffer read below has this size.
                Assert.Equal(882, input.SetTransferBufferSizeMilliseconds(10));
                input.Start();
                Assert.True(input.WaitSamplesAvailable(1000));
                Assert.True(input.SamplesAvailable);
                Assert.True(input.BytesAvailable >= 882);
                MediaBuffer<byte> samples = input.GetNextSamples();
                // No file is configured, so the first buffer is 882 zero bytes spanning 0 to 10
                // ms.
                Assert.Equal(new byte[882], Bytes(samples));
                Assert.Equal(TimeSpan.Zero, samples.StartTime);
                Assert.Equal(TimeSpan.FromMilliseconds(10), samples.EndTime);

                // A subscriber added after Start gets no thread, and pulling is refused while it is subscribed.
                int raised = 0;
                input.OnSamplesAvailable += (s, e) => raised++;
                Assert.Throws<InvalidOperationException>(() => input.GetNextSamples());
                // ClearBuffers drops what is queued; the wait then shows new samples keep
                // arriving, and the 50 ms sleep spans about five 10 ms buffers in which any
                // delivery thread would have raised the event.
                input.ClearBuffers();
                Assert.True(input.WaitSamplesAvailable(1000));
                Thread.Sleep(50);
                Assert.Equal(0, raised);
                // Stop is called with the handler still attached.
                input.Stop();
            }
        }

        [Fact]
        public void WaveInputRaisesConsecutiveSamplesForSubscribersBeforeStart()
        {
            using (var input = new WaveInput())
            {
                var got = new List<MediaBuffer<byte>>();
                var arrived = new ManualResetEventSlim();
                // Signals after the third buffer; more buffers may be appended before Stop, but
                // only the first three are compared.
                EventHandler<WaveInputEventArgs> handler = (s, e) => { got.Add(e.Samples); if (got.Count == 3) arrived.Set(); };
                // Attached before Start, which is what makes Start raise OnSamplesAvailable,
                // unlike the handler added after Start in the previous test.
                input.OnSamplesAvailable += handler;
                Assert.True(input.OpenDevice());
                input.SetTransferBufferSizeMilliseconds(10);
                input.Start();
                // Five seconds bounds the wait for three 10 ms buffers.
                Assert.True(arrived.Wait(5000));
                input.Stop();
                input.OnSamplesAvailable -= handler;
                // Each buffer starts exactly where the previous one ended, so the raised stream
                // has no gaps or overlaps.
                Assert.Equal(got[0].EndTime, got[1].StartTime);
                Assert.Equal(got[1].EndTime, got[2].StartTime);
            }
        }

        /// <summary>
        /// Subclass that lets a test fire OnAccessLost on demand through raise_OnAccessLost.
        /// </summary>
        class Desktop : DesktopCapture
        {
            public void LoseAccess() { raise_OnAccessLost(this); }
        }

        [Fact]
        public void DesktopCaptureOffersEachScreenAtItsSizeAndDepth()
        {
            using (var capture = new Desktop())
            {
                // The test expects exactly one screen and exactly one format for it, matching the
                // primary screen's size and colour depth.
                ScreenCaptureDeviceInformation screen = Assert.Single(capture.GetDeviceList());
                ScreenCaptureDeviceFormat format = Assert.Single(capture.SelectDevice(screen));
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, new Size(format.Width, format.Height));
                Assert.Equal(Screen.PrimaryScreen.BitsPerPixel, format.BitsPerPixel);
                Assert.True(capture.SelectCaptureDeviceFormat(format));
                // An unknown screen name yields an empty format list rather than an exception.
                Assert.Empty(capture.SelectDevice(new ScreenCaptureDeviceInformation { Name = "no such screen" }));

                int lost = 0;
                DesktopCapture.DesktopCaptureAccessLostDelegate handler = s => lost++;
                capture.OnAccessLost += handler;
                capture.LoseAccess();
                capture.OnAccessLost -= handler;
                capture.LoseAccess();
                // Only the first raise counts: once the handler is removed, raising the event
                // reaches nobody and does not throw.
                Assert.Equal(1, lost);
            }
        }

        [Fact]
        public void VideoStabilizationNeedsWindows8()
        {
            // Init is expected to refuse even a small 64 by 48 configuration, and a second Dispose
            // must not throw.
            var stabilization = new VideoStabilization();
            Assert.False(stabilization.Init(new PictureTransformConfiguration { InputWidth = 64, InputHeight = 48 }));
            stabilization.Dispose();
            stabilization.Dispose();
        }

        /// <summary>
        /// Builds a 4 by 2 bitmap with predictable pixels: red 60·x, green 100·y, blue 10 + x + y,
        /// and alpha 255 for 24-bit or 128 for 32-bit ARGB; pixel (1, 0) is red 60, green 0, blue
        /// 11.
        /// </summary>
        static Bitmap Picture(PixelFormat format)
        {
            var bmp = new Bitmap(4, 2, format);
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 4; x++)
                    bmp.SetPixel(x, y, Color.FromArgb(format == PixelFormat.Format24bppRgb ? 255 : 128, 60 * x, 100 * y, 10 + x + y));
            return bmp;
        }

        /// <summary>
        /// Compares colours with the expected alpha replaced, since the Rgb24 round trip drops
        /// alpha and comes back opaque.
        /// </summary>
        static void AssertSamePixels(Bitmap expected, Bitmap actual, int alpha)
        {
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 4; x++)
                    Assert.Equal(Color.FromArgb(alpha, expected.GetPixel(x, y)), actual.GetPixel(x, y));
        }

        [Theory]
        [InlineData(PixelFormat.Format24bppRgb)]
        [InlineData(PixelFormat.Format32bppArgb)]
        public void BitmapsConvertToRgb24AndArgbAndBack(PixelFormat format)
        {
            using (Bitmap source = Picture(format))
            {
                PictureMediaBuffer rgb24 = source.BitmapToRgb24();
                // Tightly packed: stride 12 is 4 pixels × 3 bytes, and 24 bytes is 2 rows of 12.
                Assert.Equal(new object[] { PictureFormat.Rgb24, 4, 2, 12, 24 }, new object[] { rgb24.Format, rgb24.Width, rgb24.Height, rgb24.Stride, rgb24.Buffer.Count });
                // Bytes are stored blue, green, red: pixel (0, 0) gives 10, 0, 0 and pixel (1, 0)
                // gives 11, 0, 60.
                Assert.Equal(new byte[] { 10, 0, 0, 11, 0, 60 }, Bytes(rgb24).Take(6));
                using (Bitmap back = rgb24.Rgb24ToBitmap())
                    AssertSamePixels(source, back, 255);

                PictureMediaBuffer argb = source.BitmapToRgb32();
                // Stride 16 is 4 pixels × 4 bytes, 32 bytes in all.
                Assert.Equal(new object[] { PictureFormat.Argb, 4, 2, 16, 32 }, new object[] { argb.Format, argb.Width, argb.Height, argb.Stride, argb.Buffer.Count });
                using (Bitmap back = argb.ArgbToBitmap())
                    AssertSamePixels(source, back, source.GetPixel(0, 0).A);
            }
        }

        [Fact]
        public void BitmapsOfAWidthWithPaddedRowsConvertRowByRow()
        {
            // Width 5 makes a 24-bit row 15 bytes, which the bitmap pads to 16; the output rows
            // are not padded, so pixel (0, 1) starts at byte 15 in Rgb24 and at byte 20 in the
            // 4-byte layout, where alpha is filled with 255.
            using (var source = new Bitmap(5, 2, PixelFormat.Format24bppRgb))
            {
                source.SetPixel(0, 1, Color.FromArgb(1, 2, 3));
                Assert.Equal(new byte[] { 3, 2, 1 }, Bytes(source.BitmapToRgb24()).Skip(15).Take(3));
                Assert.Equal(new byte[] { 3, 2, 1, 255 }, Bytes(source.BitmapToRgb32()).Skip(20).Take(4));
            }
        }

        [Fact]
        public void Rgb24ToGrayWeighsTheChannelsAndGrayWeightedSumBlendsInPlace()
        {
            // Two pixels in a 6-byte buffer; stride 6 is 2 pixels × 3 bytes.
            var rgb = new Rgb24PictureMediaBuffer(6) { Width = 2, Height = 1, Stride = 6 };
            new byte[] { 100, 150, 200, 255, 255, 255 }.CopyTo(rgb.Buffer.Array, rgb.Buffer.Offset);
            PictureMediaBuffer gray = rgb.Rgb24ToGray();
            Assert.Equal(new object[] { PictureFormat.GrayScale, 2, 1, 2 }, new object[] { gray.Format, gray.Width, gray.Height, gray.Stride });
            // 141 agrees with weights 0.299, 0.587 and 0.114 applied to the bytes in order: 29.9 +
            // 88.05 + 22.8 = 140.75, rounded; white stays 255.
            Assert.Equal(new byte[] { 141, 255 }, Bytes(gray).Take(2));

            // A new buffer shaped like gray; its second byte is 0, as the result below shows.
            PictureMediaBuffer x2 = PictureMediaBuffer.CreateFromTemplate(gray);
            x2.Buffer.Array[x2.Buffer.Offset] = 61;
            gray.GrayWeightedSum(x2, 0.25f);
            // x2 becomes 0.75 · x2 + 0.25 · gray: 0.75 · 61 + 0.25 · 141 = 81, and 0.75 · 0 + 0.25
            // · 255 = 63.75, cut to 63.
            Assert.Equal(new byte[] { 81, 63 }, Bytes(x2).Take(2));
        }

        [Fact]
        public void ImageToolsRefuseWrongFormatsAndSizes()
        {
            var gray = new PictureMediaBuffer(4) { Width = 2, Height = 2, Format = PictureFormat.GrayScale };
            var small = new PictureMediaBuffer(3) { Width = 2, Height = 2, Format = PictureFormat.GrayScale };
            var rgb = new Rgb24PictureMediaBuffer(12) { Width = 2, Height = 2 };
            // Both operands must be grayscale: an Rgb24 buffer on either side throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => rgb.GrayWeightedSum(gray, 0.5f));
            Assert.Throws<InvalidOperationException>(() => gray.GrayWeightedSum(rgb, 0.5f));
            // Size problems throw a plain Exception instead, naming the receiver Buffer1 and the
            // argument Buffer2; 3 bytes cannot hold 2 × 2 gray pixels.
            Assert.Equal("Buffer1 is not big enough.", Assert.Throws<Exception>(() => small.GrayWeightedSum(gray, 0.5f)).Message);
            Assert.Equal("Buffer2 is not big enough.", Assert.Throws<Exception>(() => gray.GrayWeightedSum(small, 0.5f)).Message);
            // Format32bppRgb is accepted by neither converter, unlike Format24bppRgb and
            // Format32bppArgb above.
            using (var bmp = new Bitmap(2, 2, PixelFormat.Format32bppRgb))
            {
                Assert.Throws<InvalidOperationException>(() => bmp.BitmapToRgb24());
                Assert.Throws<InvalidOperationException>(() => bmp.BitmapToRgb32());
            }
            Assert.Equal("Not yet implemented", Assert.Throws<Exception>(() => rgb.Rgb24ToNv12()).Message);
            Assert.Equal("Not yet implemented", Assert.Throws<Exception>(() => new Nv12PictureMediaBuffer(6).Nv12ToRgb24()).Message);
        }

        [Fact]
        public void FaceDetectorAndObjectTrackerStartAndStop()
        {
            new FaceDetector().Dispose();
            // Init accepts this tracker configuration and the tracker is disposed right after.
            using (var tracker = new ObjectTracker())
                Assert.True(tracker.Init(new ObjectTrackerConfiguration { FilterSize = 32, NumScaleLevels = 33, ScaleWindowSize = 16, RegularizerSpace = 1e-4f, NuSpace = 0.02f, RegularizerScale = 1e-2f, NuScale = 0.025f, ScalePyramidAlpha = 1.02f }));
        }
    }
}
