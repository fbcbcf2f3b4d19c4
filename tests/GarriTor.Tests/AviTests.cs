/*
 * Writes a small two-track AVI with AVIWriter to a temporary file: five H.264 frames at 25 fps
 * with set key flags, and three MP3 chunks. AVIReader then reads it back, and the tests check
 * track details, frame bytes, times, key flags and end of stream. Further tests cover seeking to
 * the last key frame before a position and the ways writer and reader turn away streams, other
 * files and unknown or ended tracks.
 */
using System;
using System.IO;
using System.Linq;
using GarriTor;
using GarriTor.Container;
using Xunit;

namespace GarriTor.Tests
{
    public class AviTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes its own temporary file,
        /// and Dispose deletes it.
        /// </summary>
        private readonly string path = Path.GetTempFileName();

        /// <summary>
        /// At 25 fps each frame lasts 40 ms. VideoKeys marks frames 0 and 3 as key frames, at 0 and
        /// 120 ms.
        /// </summary>
        private static readonly TrackInfo Video = new TrackInfo { TrackNumber = 0, IsVideo = true, Codec = Codec.H264, Width = 320, Height = 240, FrameRate = 25 };
        /// <summary>
        /// 8000 Hz stereo 16-bit is 32000 bytes per second, so each 3200-byte chunk lasts 100 ms.
        /// </summary>
        private static readonly TrackInfo Audio = new TrackInfo { TrackNumber = 1, Codec = Codec.AudioCodecMP3, Channels = 2, SampleRate = 8000, BitsPerSample = 16 };
        private static readonly bool[] VideoKeys = { true, false, false, true, false };

        public void Dispose() => File.Delete(path);

        // Video frame i holds 100 + i bytes of value i (odd lengths need padding); audio chunk i is 0.1 s of 16-bit stereo at 8 kHz.
        private static byte[] VideoFrame(int i) => Enumerable.Repeat((byte)i, 100 + i).ToArray();

        /// <summary>
        /// Values 50 + i keep audio bytes apart from the video bytes 0 to 4.
        /// </summary>
        private static byte[] AudioChunk(int i) => Enumerable.Repeat((byte)(50 + i), 3200).ToArray();

        /// <summary>
        /// Interleaves an audio chunk after each of the first three video frames, then ends both
        /// tracks before the writer is disposed.
        /// </summary>
        private void WriteSample()
        {
            using (AVIWriter writer = new AVIWriter())
            {
                writer.AddTrack(Video);
                writer.AddTrack(Audio);
                Assert.True(writer.Init(path));
                for (int i = 0; i < VideoKeys.Length; i++)
                {
                    Assert.True(writer.WriteTrack(Video, new MediaBuffer<byte>(VideoFrame(i)) { IsKeyFrame = VideoKeys[i] }));
                    if (i < 3)
                        Assert.True(writer.WriteTrack(Audio, new MediaBuffer<byte>(AudioChunk(i)) { IsKeyFrame = true }));
                }
                writer.EndTrack(Video);
                writer.EndTrack(Audio);
            }
        }

        [Fact]
        public void WrittenFileReadsBackTracksFramesTimesAndKeyFlags()
        {
            WriteSample();

            using (AVIReader reader = new AVIReader())
            {
                Assert.True(reader.Init(path));
                Assert.Equal(2, reader.Tracks.Count);
                TrackInfo video = reader.Tracks[0], audio = reader.Tracks[1];
                // The reader is expected to give back every field the writer was given, compared
                // as tuples so one assert reports them all.
                Assert.Equal((0, true, Codec.H264, 320, 240, 25.0), (video.TrackNumber, video.IsVideo, video.Codec, video.Width, video.Height, video.FrameRate));
                Assert.Equal((1, false, Codec.AudioCodecMP3, 2, 8000, 16), (audio.TrackNumber, audio.IsVideo, audio.Codec, audio.Channels, audio.SampleRate, audio.BitsPerSample));

                for (int i = 0; i < VideoKeys.Length; i++)
                {
                    Assert.Equal(TrackStatus.Active, reader.GetTrackStatus(video));
                    MediaBuffer<byte> frame = reader.GetNextFrame(video);
                    Assert.Equal(VideoFrame(i), frame.Buffer.Array);
                    Assert.Equal(VideoKeys[i], frame.IsKeyFrame);
                    // Frame i starts at i × 40 ms, so frame 4 starts at 160 ms.
                    Assert.Equal(TimeSpan.FromMilliseconds(40 * i), frame.StartTime);
                    Assert.Equal(TimeSpan.FromMilliseconds(40), frame.EndTime - frame.StartTime);
                }
                // After the last frame GetNextFrame returns null and the track status becomes
                // EndOfStream.
                Assert.Null(reader.GetNextFrame(video));
                Assert.Equal(TrackStatus.EndOfStream, reader.GetTrackStatus(video));

                for (int i = 0; i < 3; i++)
                {
                    MediaBuffer<byte> chunk = reader.GetNextFrame(audio);
                    Assert.Equal(AudioChunk(i), chunk.Buffer.Array);
                    Assert.True(chunk.IsKeyFrame);
                    Assert.Equal(TimeSpan.FromMilliseconds(100 * i), chunk.StartTime);
                    Assert.Equal(TimeSpan.FromMilliseconds(100), chunk.EndTime - chunk.StartTime);
                }
                Assert.Null(reader.GetNextFrame(audio));
            }
        }

        [Fact]
        public void PositionGoesBackToTheLastKeyFrameAtOrBeforeIt()
        {
            WriteSample();

            using (AVIReader reader = new AVIReader())
            {
                reader.Init(path);
                reader.GetNextFrame(reader.Tracks[0]);
                // Frames sit at 0, 40, 80 and 120 ms, and 110 ms falls before the key frame at 120
                // ms, so the last key frame at or before it is frame 0. Position reads 0.11 s
                // until the next frame is read.
                reader.Position = TimeSpan.FromSeconds(0.11);
                Assert.Equal(TimeSpan.FromSeconds(0.11), reader.Position);

                MediaBuffer<byte> frame = reader.GetNextFrame(reader.Tracks[0]);
                Assert.Equal(VideoFrame(0), frame.Buffer.Array);
                // Reading frame 0 moves Position to its start, zero.
                Assert.Equal(TimeSpan.Zero, reader.Position);
            }
        }

        [Fact]
        public void WriterRefusesStreamsUnknownAndEndedTracks()
        {
            using (AVIWriter writer = new AVIWriter())
            {
                // Init with a stream throws here, before any track has been added.
                Assert.Throws<InvalidOperationException>(() => writer.Init(new MemoryStream()));
                writer.AddTrack(Video);
                writer.Init(path);

                TrackInfo unknown = new TrackInfo { TrackNumber = 7, IsVideo = true };
                Assert.False(writer.WriteTrack(unknown, new MediaBuffer<byte>(VideoFrame(0))));
                // Ending an unknown track is expected not to throw, and once a track has been
                // ended, a write to it returns false.
                writer.EndTrack(unknown);
                writer.EndTrack(Video);
                Assert.False(writer.WriteTrack(Video, new MediaBuffer<byte>(VideoFrame(0))));
            }
        }

        [Fact]
        public void ReaderRefusesStreamsOtherFilesAndUnknownTracks()
        {
            WriteSample();

            using (AVIReader reader = new AVIReader())
            {
                Assert.False(reader.Init(new MemoryStream()));
                // An empty stream, a RIFF file of form type WAVE and a three-byte file are all
                // refused. The extra files are deleted even if an assertion fails.
                File.WriteAllText(path + ".txt", "RIFF....WAVEfmt ");
                File.WriteAllText(path + ".short", "RIF");
                try { Assert.False(reader.Init(path + ".txt")); Assert.False(reader.Init(path + ".short")); }
                finally { File.Delete(path + ".txt"); File.Delete(path + ".short"); }
            }

            using (AVIReader reader = new AVIReader())
            {
                reader.Init(path);
                TrackInfo unknown = new TrackInfo { TrackNumber = 7 };
                // An unknown track gives a null frame and the Unknown status.
                Assert.Null(reader.GetNextFrame(unknown));
                Assert.Equal(TrackStatus.Unknown, reader.GetTrackStatus(unknown));
            }
        }
    }
}
