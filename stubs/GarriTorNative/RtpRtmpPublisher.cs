// Stand-in for the native RTMP publisher: no server connection; it records start/stop and what was announced
// (metadata, video and audio parameters).
using System;
using GarriTor;

internal unsafe struct RtmpPublisher
{
    /// <summary>What the publisher was told.</summary>
    internal sealed class Record
    {
        public int Starts, Stops;
        public bool MetaDataHasVideo, MetaDataHasAudio;
        public VideoEncoderConfiguration VideoParameters;
        public AudioEncoderConfiguration AudioParameters;
    }

    public IntPtr engine; // NativeHandle of the Record

    Record record => NativeHandle.Get<Record>(engine);

    public void start() { record.Starts++; }

    public void stop() { record.Stops++; }

    public void sendMetaData(bool hasVideo, bool hasAudio)
    {
        record.MetaDataHasVideo = hasVideo;
        record.MetaDataHasAudio = hasAudio;
    }

    public void sendVideoParameters(VideoEncoderConfiguration configuration) { record.VideoParameters = configuration; }

    public void sendAudioParameters(AudioEncoderConfiguration configuration) { record.AudioParameters = configuration; }
}

internal static unsafe partial class NativeMethods
{
    public static RtmpPublisher* RtmpPublisherConstructor(RtmpPublisher* p)
    {
        p->engine = NativeHandle.Alloc(new RtmpPublisher.Record());
        return p;
    }

    public static void RtmpPublisherDestructor(RtmpPublisher* p)
    {
        NativeHandle.Free(ref p->engine);
    }
}
