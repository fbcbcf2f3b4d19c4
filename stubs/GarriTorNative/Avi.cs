// Stand-in for the native AVI reader and writer (Reader.AVIReader, Writer.AVICapsule): real RIFF AVI 1.0,
// written and read back (hdrl with avih and one strl per track holding strh and strf, movi, idx1 with key-frame flags).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal static unsafe partial class NativeMethods
{
    // Reader.AVIReader: constructor and destructor.
    public static Reader.AVIReader* AVIReaderConstructor(Reader.AVIReader* p)
    {
        p->engine = NativeHandle.Alloc(new Reader.AVIReaderEngine());
        return p;
    }

    public static void AVIReaderDestructor(Reader.AVIReader* p)
    {
        NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Close();
        NativeHandle.Free(ref p->engine);
    }

    // Opens a file; false when it is not RIFF AVI.
    public static bool AVIReaderInit(Reader.AVIReader* p, string fileName) => NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Open(fileName);

    // Number of tracks and the header of one track.
    public static int AVIReaderGetTrackCount(Reader.AVIReader* p) => NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Tracks.Count;

    public static Reader.StreamTrackInfo AVIReaderGetTrackInfo(Reader.AVIReader* p, int track) => NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Tracks[track].Info;

    // The next packet of a track, or null at its end or for an unknown track.
    public static Network.RawPacket* AVIReaderGetNextPacket(Reader.AVIReader* p, int track, bool A_2) => NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Next(track);

    public static GarriTor.TrackStatus AVIReaderGetTrackStatus(Reader.AVIReader* p, int track) => NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Status(track);

    // Position in seconds: the start of the last packet read, or the last time sought.
    public static double AVIReaderGetPosition(Reader.AVIReader* p) => NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Position;

    public static void AVIReaderSetPosition(Reader.AVIReader* p, double seconds) => NativeHandle.Get<Reader.AVIReaderEngine>(p->engine).Seek(seconds);

    // Writer.AVICapsule: constructor; the destructor finishes the file.
    public static Writer.AVICapsule* AVICapsuleConstructor(Writer.AVICapsule* p)
    {
        p->engine = NativeHandle.Alloc(new Writer.AVICapsuleEngine());
        return p;
    }

    public static void AVICapsuleDestructor(Writer.AVICapsule* p)
    {
        NativeHandle.Get<Writer.AVICapsuleEngine>(p->engine).Close();
        NativeHandle.Free(ref p->engine);
    }

    // Creates the file with the tracks added so far.
    public static bool AVICapsuleInit(Writer.AVICapsule* p, string fileName) => NativeHandle.Get<Writer.AVICapsuleEngine>(p->engine).Open(fileName);

    public static void AVICapsuleAddTrack(Writer.AVICapsule* p, GarriTor.TrackInfo track) => NativeHandle.Get<Writer.AVICapsuleEngine>(p->engine).AddTrack(track);

    public static Writer.AVITrackInfo* AVICapsuleGetTrack(Writer.AVICapsule* p, uint track) => NativeHandle.Get<Writer.AVICapsuleEngine>(p->engine).Find(track);

    public static bool AVICapsuleWriteTrack(Writer.AVICapsule* p, Writer.AVITrackInfo* track, byte* data, uint count, bool keyFrame) => NativeHandle.Get<Writer.AVICapsuleEngine>(p->engine).Write(track, data, count, keyFrame);

    // Ends a track: later writes to it are refused.
    public static void AVICapsuleEndTrack(Writer.AVICapsule* p, Writer.AVITrackInfo* track) => NativeHandle.Get<Writer.AVICapsuleEngine>(p->engine).End(track);
}

namespace Reader
{
    internal struct AVIReader
    {
        public IntPtr engine;
    }

    internal struct StreamTrackInfo
    {
        public StreamTrackType type;
        public bool video;
        public int width, height, channels, sampleRate, bitsPerSample;
        public double frameRate;

        public enum StreamTrackType { Audio, AudioCbr, AudioVbr, Application, Control, Divx4, Divx5, Dv, Dxn, Flv1, Flv4, H263, Video, Vp6, X264, Xvid, G7231, Mp3, WavLaw }

        // Video handlers (FourCC) and audio format tags, with the track type each names and the GarriTor.Codec number of that type.
        private static readonly (uint Tag, StreamTrackType Type, int Codec)[] Formats =
        {
            (FourCC("H263"), StreamTrackType.H263, 20), (FourCC("DIV4"), StreamTrackType.Divx4, 5), (FourCC("DX50"), StreamTrackType.Divx5, 6),
            (FourCC("dvsd"), StreamTrackType.Dv, 8), (FourCC("DXSB"), StreamTrackType.Dxn, 10), (FourCC("FLV1"), StreamTrackType.Flv1, 11),
            (FourCC("FLV4"), StreamTrackType.Flv4, 15), (FourCC("VP62"), StreamTrackType.Vp6, 21), (FourCC("X264"), StreamTrackType.X264, 22),
            (FourCC("XVID"), StreamTrackType.Xvid, 23), (0x0001, StreamTrackType.Audio, 0), (0x0042, StreamTrackType.G7231, 48),
            (0x0055, StreamTrackType.Mp3, 49), (0x0007, StreamTrackType.WavLaw, 50),
        };

        internal static uint FourCC(string id) => BitConverter.ToUInt32(Encoding.ASCII.GetBytes(id), 0);

        internal static StreamTrackType FromTag(uint tag, StreamTrackType otherwise)
        {
            foreach (var f in Formats)
                if (f.Tag == tag)
                    return f.Type;
            return otherwise;
        }

        internal static uint ToTag(GarriTor.Codec codec, bool video)
        {
            foreach (var f in Formats)
                if (f.Codec == (int)codec && (f.Tag > 0xFFFF) == video)
                    return f.Tag;
            return 0;
        }
    }

    internal sealed unsafe class AVIReaderEngine
    {
        internal sealed class Track
        {
            public StreamTrackInfo Info = new StreamTrackInfo { type = StreamTrackInfo.StreamTrackType.Application };
            public string Type;
            public uint Handler, Scale, Rate, SampleSize;
            public double Units;
            public int Next;
            public readonly List<Frame> Frames = new List<Frame>();
        }

        internal struct Frame
        {
            public long Offset;
            public int Size;
            public bool Key;
            public double Pts, Duration;
        }

        public readonly List<Track> Tracks = new List<Track>();
        public double Position;
        private BinaryReader file;
        private long movi;

        public bool Open(string fileName)
        {
            file = new BinaryReader(File.OpenRead(fileName));
            if (file.BaseStream.Length < 12)
                return false;
            string riff = Id();
            file.ReadUInt32();
            if (riff != "RIFF" || Id() != "AVI ")
                return false;
            Parse(file.BaseStream.Length);
            return true;
        }

        private string Id() => Encoding.ASCII.GetString(file.ReadBytes(4));

        // Walks the chunks up to end, descending into every LIST but movi.
        private void Parse(long end)
        {
            while (file.BaseStream.Position + 8 <= end)
            {
                string id = Id();
                uint size = file.ReadUInt32();
                long next = file.BaseStream.Position + size + (size & 1);
                if (id == "LIST")
                {
                    if (Id() == "movi")
                        movi = file.BaseStream.Position - 4;
                    else
                        Parse(next);
                }
                else if (id == "strh")
                {
                    Track t = new Track { Type = Id(), Handler = file.ReadUInt32() };
                    file.ReadBytes(12);
                    t.Scale = file.ReadUInt32();
                    t.Rate = file.ReadUInt32();
                    file.ReadBytes(16);
                    t.SampleSize = file.ReadUInt32();
                    Tracks.Add(t);
                }
                else if (id == "strf")
                    ReadFormat(Tracks[Tracks.Count - 1]);
                else if (id == "idx1")
                    for (uint i = 0; i < size / 16; i++)
                        AddFrame(Id(), file.ReadUInt32(), file.ReadUInt32(), file.ReadUInt32());
                file.BaseStream.Position = next;
            }
        }

        // BITMAPINFOHEADER for video, WAVEFORMATEX for audio.
        private void ReadFormat(Track t)
        {
            if (t.Type == "vids")
            {
                file.ReadUInt32();
                t.Info = new StreamTrackInfo { type = StreamTrackInfo.FromTag(t.Handler, StreamTrackInfo.StreamTrackType.Video), video = true,
                    width = file.ReadInt32(), height = file.ReadInt32(), frameRate = (double)t.Rate / t.Scale };
            }
            else if (t.Type == "auds")
            {
                uint tag = file.ReadUInt16();
                t.Info = new StreamTrackInfo { type = StreamTrackInfo.FromTag(tag, t.SampleSize != 0 ? StreamTrackInfo.StreamTrackType.AudioCbr : StreamTrackInfo.StreamTrackType.AudioVbr),
                    channels = file.ReadUInt16(), sampleRate = file.ReadInt32() };
                file.ReadBytes(6);
                t.Info.bitsPerSample = file.ReadUInt16();
            }
        }

        // An idx1 entry: "nnxx" names stream nn; the offset counts from the movi FourCC to the chunk header.
        private void AddFrame(string ckid, uint flags, uint offset, uint size)
        {
            Track t = Tracks[int.Parse(ckid.Substring(0, 2))];
            double units = t.SampleSize == 0 ? 1 : size / t.SampleSize;
            t.Frames.Add(new Frame { Offset = movi + offset + 8, Size = (int)size, Key = (flags & 0x10) != 0,
                Pts = t.Units * t.Scale / t.Rate, Duration = units * t.Scale / t.Rate });
            t.Units += units;
        }

        public Network.RawPacket* Next(int track)
        {
            if (track < 0 || track >= Tracks.Count || Tracks[track].Next >= Tracks[track].Frames.Count)
                return null;
            Frame f = Tracks[track].Frames[Tracks[track].Next++];
            file.BaseStream.Position = f.Offset;
            Position = f.Pts;
            return Network.RawPacket.Create(file.ReadBytes(f.Size), f.Pts, f.Duration, f.Key);
        }

        public GarriTor.TrackStatus Status(int track)
        {
            if (track < 0 || track >= Tracks.Count)
                return GarriTor.TrackStatus.Unknown;
            return Tracks[track].Next < Tracks[track].Frames.Count ? GarriTor.TrackStatus.Active : GarriTor.TrackStatus.EndOfStream;
        }

        // Every track goes back to its last key frame at or before the time.
        public void Seek(double seconds)
        {
            foreach (Track t in Tracks)
                t.Next = Math.Max(0, t.Frames.FindLastIndex(f => f.Key && f.Pts <= seconds));
            Position = seconds;
        }

        public void Close() => file?.Close();
    }
}

namespace Writer
{
    internal struct AVICapsule
    {
        public IntPtr engine;
    }

    internal struct AVITrackInfo
    {
        public int stream;
    }

    internal sealed unsafe class AVICapsuleEngine
    {
        private sealed class Track
        {
            public GarriTor.TrackInfo Info;
            public AVITrackInfo* Native;
            public uint Tag, Align, Frames, Bytes, MaxChunk;
            public bool Ended;
        }

        private readonly List<Track> tracks = new List<Track>();
        private readonly List<uint> index = new List<uint>();
        private BinaryWriter file;
        private long riff, hdrl, movi;

        public void AddTrack(GarriTor.TrackInfo info)
        {
            AVITrackInfo* native = (AVITrackInfo*)NativeMethods.New((uint)sizeof(AVITrackInfo));
            native->stream = tracks.Count;
            tracks.Add(new Track { Info = info, Native = native, Tag = Reader.StreamTrackInfo.ToTag(info.Codec, info.IsVideo),
                Align = (uint)Math.Max(1, info.Channels * info.BitsPerSample / 8) });
        }

        public bool Open(string fileName)
        {
            file = new BinaryWriter(File.Create(fileName));
            riff = Begin("RIFF");
            Id("AVI ");
            hdrl = file.BaseStream.Position;
            WriteHeaders();
            movi = Begin("LIST");
            Id("movi");
            return true;
        }

        public AVITrackInfo* Find(uint number)
        {
            foreach (Track t in tracks)
                if ((uint)t.Info.TrackNumber == number)
                    return t.Native;
            return null;
        }

        public bool Write(AVITrackInfo* native, byte* data, uint count, bool keyFrame)
        {
            Track t = tracks[native->stream];
            if (t.Ended)
                return false;
            string id = native->stream.ToString("00") + (t.Info.IsVideo ? "dc" : "wb");
            long at = Begin(id);
            new UnmanagedMemoryStream(data, count).CopyTo(file.BaseStream);
            End(at);
            index.AddRange(new[] { Reader.StreamTrackInfo.FourCC(id), keyFrame ? 0x10u : 0u, (uint)(at - movi - 8), count });
            t.Frames++;
            t.Bytes += count;
            t.MaxChunk = Math.Max(t.MaxChunk, count);
            return true;
        }

        public void End(AVITrackInfo* native) => tracks[native->stream].Ended = true;

        // Closes movi, appends idx1 and writes the headers again with the final counts.
        public void Close()
        {
            if (file != null)
            {
                End(movi);
                long idx1 = Begin("idx1");
                foreach (uint v in index)
                    file.Write(v);
                End(idx1);
                End(riff);
                file.BaseStream.Position = hdrl;
                WriteHeaders();
                file.Close();
                file = null;
            }
            foreach (Track t in tracks)
                NativeMethods.Delete(t.Native);
            tracks.Clear();
        }

        private void WriteHeaders()
        {
            Track video = tracks.Find(t => t.Info.IsVideo);
            long list = Begin("LIST");
            Id("hdrl");
            long avih = Begin("avih");
            Words(video == null ? 0 : (uint)(1000000 / video.Info.FrameRate), 0, 0, 0x10, video?.Frames ?? 0, 0, (uint)tracks.Count,
                tracks.Count == 0 ? 0 : tracks.Max(t => t.MaxChunk), (uint)(video?.Info.Width ?? 0), (uint)(video?.Info.Height ?? 0), 0, 0, 0, 0);
            End(avih);
            foreach (Track t in tracks)
            {
                GarriTor.TrackInfo i = t.Info;
                long strl = Begin("LIST");
                Id("strl");
                long strh = Begin("strh");
                Id(i.IsVideo ? "vids" : "auds");
                if (i.IsVideo)
                    Words(t.Tag, 0, 0, 0, 1000, (uint)Math.Round(i.FrameRate * 1000), 0, t.Frames, t.MaxChunk, uint.MaxValue, 0, 0, (uint)(i.Width | i.Height << 16));
                else
                    Words(0, 0, 0, 0, t.Align, (uint)i.SampleRate * t.Align, 0, t.Bytes / t.Align, t.MaxChunk, uint.MaxValue, t.Align, 0, 0);
                End(strh);
                long strf = Begin("strf");
                if (i.IsVideo)
                    Words(40, (uint)i.Width, (uint)i.Height, 1 | 24 << 16, t.Tag, (uint)(i.Width * i.Height * 3), 0, 0, 0, 0);
                else
                {
                    Words(t.Tag | (uint)i.Channels << 16, (uint)i.SampleRate, (uint)i.SampleRate * t.Align, t.Align | (uint)i.BitsPerSample << 16);
                    file.Write((ushort)0);
                }
                End(strf);
                End(strl);
            }
            End(list);
        }

        private void Id(string id) => file.Write(Encoding.ASCII.GetBytes(id));

        private void Words(params uint[] values)
        {
            foreach (uint v in values)
                file.Write(v);
        }

        // Begin writes a chunk header with its size left open; End fills the size in and pads the chunk to an even length.
        private long Begin(string id)
        {
            long at = file.BaseStream.Position;
            Id(id);
            file.Write(0u);
            return at;
        }

        private void End(long at)
        {
            long end = file.BaseStream.Position;
            file.BaseStream.Position = at + 4;
            file.Write((uint)(end - at - 8));
            file.BaseStream.Position = end;
            if ((end - at) % 2 != 0)
                file.Write((byte)0);
        }
    }
}
