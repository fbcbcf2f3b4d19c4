/*
 * Round-trips hand-built RTP and RTCP packets through two SRtpSession objects given the same
 * stream configuration: one protects, the other unprotects, and the tests compare sizes, clear
 * headers and restored bytes. Further tests show that a flipped bit fails authentication and that
 * removing the stream leaves Protect without a context. The RTMP tests check that StartPublish
 * needs Init first, and read the record behind RtmpPublish's private publisher through a dynamic
 * method to see which streams were announced.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using GarriTor;
using GarriTor.Rtmp;
using GarriTor.Rtp;
using Xunit;

namespace GarriTor.Tests
{
    public class RtpTests
    {
        /// <summary>
        /// Written both into the stream configuration and into every packet header, so each session
        /// finds its stream context from the packet.
        /// </summary>
        const uint Ssrc = 0x11223344;

        /// <summary>
        /// A fresh but identical configuration on each call, with a 16-byte master key and a
        /// 14-byte master salt, so both sessions derive the same keys.
        /// </summary>
        static SRtpStreamConfiguration Stream()
        {
            return new SRtpStreamConfiguration
            {
                Ssrc = Ssrc,
                MasterKey = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray(),
                MasterSalt = Enumerable.Range(100, 14).Select(i => (byte)i).ToArray()
            };
        }

        // A sender and a receiver session that share the stream's key.
        static (SRtpSession, SRtpSession) Pair()
        {
            var sender = new SRtpSession();
            var receiver = new SRtpSession();
            Assert.Equal(SRtpStatusCode.None, sender.AddStream(Stream()));
            Assert.Equal(SRtpStatusCode.None, receiver.AddStream(Stream()));
            return (sender, receiver);
        }

        /// <summary>
        /// Writes v big-endian, as RTP and RTCP header fields are laid out.
        /// </summary>
        static void Put32(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        // RTP version 2, payload type 96, a 12-byte header and 40 bytes of payload.
        static byte[] RtpBytes(ushort sequence)
        {
            var b = new byte[12 + 40];
            // 0x80 sets version 2 with no padding, no extension and no CSRC entries; byte 1 is
            // payload type 96 with the marker bit clear.
            b[0] = 0x80;
            b[1] = 96;
            b[2] = (byte)(sequence >> 8); b[3] = (byte)sequence;
            Put32(b, 4, 90000);
            Put32(b, 8, Ssrc);
            // Payload byte i holds i, so bytes 12 to 51 are known and any change after decryption
            // is visible.
            for (int i = 12; i < b.Length; i++)
                b[i] = (byte)i;
            return b;
        }

        // A sender report (no report blocks) followed by an SDES packet with one CNAME chunk.
        static byte[] RtcpBytes()
        {
            var b = new byte[28 + 16];
            // Sender report header: 0x80 is version 2 with zero report blocks, 200 is the SR type,
            // and length 6 means (6 + 1) · 4 = 28 bytes; bytes 8 to 27 fill the 20-byte sender
            // info.
            b[0] = 0x80; b[1] = 200; b[3] = 6;
            Put32(b, 4, Ssrc);
            for (int i = 8; i < 28; i++)
                b[i] = (byte)i;
            // SDES header: 0x81 means one chunk, 202 is the SDES type, and length 3 means 16
            // bytes, holding the SSRC, item type 1 (CNAME), length 5, the five name bytes and a
            // zero byte that ends the chunk.
            b[28] = 0x81; b[29] = 202; b[31] = 3;
            Put32(b, 32, Ssrc);
            b[36] = 1; b[37] = 5;
            "host1".Select(c => (byte)c).ToArray().CopyTo(b, 38);
            return b;
        }

        [Fact]
        public void RtpPacket_RoundTripsBetweenSessionsSharingAKey()
        {
            var (sender, receiver) = Pair();
            using (sender)
            using (receiver)
            {
                byte[] bytes = RtpBytes(7);
                // The packet sits inside a larger buffer.
                var framed = new byte[bytes.Length + 6];
                bytes.CopyTo(framed, 3);
                var packet = new RtpPacket(new OffsetBuffer<byte>(framed, 3, bytes.Length));

                Assert.Equal(SRtpStatusCode.None, sender.Protect(ref packet));
                // The header stays clear; the payload is encrypted and followed by the 10-byte HMAC-SHA1-80 tag.
                byte[] sent = packet.ToOffsetBuffer().Array;
                // 62 bytes, the 52-byte packet plus the tag, in an array sized exactly to it
                // rather than the 58-byte framing array.
                Assert.Equal(bytes.Length + 10, sent.Length);
                Assert.Equal(bytes.Take(12), sent.Take(12));
                Assert.NotEqual(bytes.Skip(12), sent.Skip(12).Take(40));

                Assert.Equal(SRtpStatusCode.None, receiver.UnProtect(ref packet));
                // The tag is checked and stripped and the payload decrypted, giving back the
                // original 52 bytes.
                Assert.Equal(bytes, packet.ToOffsetBuffer().Array);
            }
        }

        [Fact]
        public void RtcpCompoundPacket_RoundTripsBetweenSessionsSharingAKey()
        {
            var (sender, receiver) = Pair();
            using (sender)
            using (receiver)
            {
                byte[] bytes = RtcpBytes();
                var compound = new RtcpCompoundPacket();
                uint read = 0;
                // read advances past every packet parsed: 28 + 16 = 44 bytes, the whole input.
                compound.ParseData(bytes, ref read);
                Assert.Equal((uint)bytes.Length, read);

                Assert.Equal(SRtpStatusCode.None, sender.Protect(ref compound));
                // The SRTCP index (4 bytes) and the tag (10 bytes) follow the encrypted packets.
                Assert.Equal(bytes.Length + 14, compound.ToOffsetBuffer().Count);

                Assert.Equal(SRtpStatusCode.None, receiver.UnProtect(ref compound));
                Assert.Equal(bytes, compound.ToOffsetBuffer().Array);
            }
        }

        [Fact]
        public void UnProtect_TamperedPacket_FailsAuthentication()
        {
            var (sender, receiver) = Pair();
            using (sender)
            using (receiver)
            {
                var data = new OffsetBuffer<byte>(RtpBytes(1));
                // The raw-buffer overload, called with the same false flag on both sides.
                Assert.Equal(SRtpStatusCode.None, sender.Protect(ref data, false));
                // Byte 20 lies inside the encrypted payload, so the tag no longer matches.
                data.Array[20] ^= 1;

                Assert.Equal(SRtpStatusCode.AuthenticationFailed, receiver.UnProtect(ref data, false));
            }
        }

        [Fact]
        public void Protect_AfterRemoveStream_FindsNoContext()
        {
            using (var session = new SRtpSession())
            {
                Assert.Equal(SRtpStatusCode.None, session.AddStream(Stream()));
                var packet = new RtpPacket(new OffsetBuffer<byte>(RtpBytes(1)));
                Assert.Equal(SRtpStatusCode.None, session.Protect(ref packet));

                // A new but equal configuration is enough to remove the stream; the next packet,
                // sequence 2, finds no context.
                Assert.Equal(SRtpStatusCode.None, session.RemoveStream(Stream()));
                packet = new RtpPacket(new OffsetBuffer<byte>(RtpBytes(2)));
                Assert.Equal(SRtpStatusCode.NoContext, session.Protect(ref packet));
            }
        }

        [Fact]
        public void StartPublish_BeforeInit_Throws()
        {
            using (var publish = new RtmpPublish())
            {
                var e = Assert.Throws<RtmpException>(() => publish.StartPublish());
                // The exception message names Init as the missing step.
                Assert.Contains("Init", e.Message);
            }
        }

        // What the publisher stand-in was told, read from RtmpPublish's private pub field (Mono's Pointer.Unbox gives null for it).
        static unsafe RtmpPublisher.Record Announced(RtmpPublish publish)
        {
            // Owner type RtmpPublish with visibility checks skipped, so the IL can load the
            // private pub field; its pointer value comes back as an IntPtr and is cast to
            // RtmpPublisher*.
            var read = new DynamicMethod("pub", typeof(IntPtr), new[] { typeof(RtmpPublish) }, typeof(RtmpPublish), true);
            ILGenerator il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, typeof(RtmpPublish).GetField("pub", BindingFlags.Instance | BindingFlags.NonPublic));
            il.Emit(OpCodes.Ret);
            var pub = (RtmpPublisher*)((Func<RtmpPublish, IntPtr>)read.CreateDelegate(typeof(Func<RtmpPublish, IntPtr>)))(publish);
            // The engine handle resolves to the Record that counts starts and stops and keeps what
            // was announced.
            return NativeHandle.Get<RtmpPublisher.Record>(pub->engine);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void Publish_AnnouncesTheConfiguredStreams(bool video, bool audio)
        {
            // Exactly one of video or audio is configured in each case.
            var configuration = new RtmpPublisherConfiguration
            {
                VideoConfiguration = video ? new VideoEncoderConfiguration() : null,
                AudioConfiguration = audio ? new AudioEncoderConfiguration() : null
            };
            using (var publish = new RtmpPublish())
            {
                publish.Init(configuration);
                publish.StartPublish();
                publish.StopPublish();

                var announced = Announced(publish);
                Assert.Equal(1, announced.Starts);
                Assert.Equal(1, announced.Stops);
                Assert.Equal(video, announced.MetaDataHasVideo);
                Assert.Equal(audio, announced.MetaDataHasAudio);
                // The very configuration objects reach the publisher; for the absent stream both
                // sides are null.
                Assert.Same(configuration.VideoConfiguration, announced.VideoParameters);
                Assert.Same(configuration.AudioConfiguration, announced.AudioParameters);
            }
        }
    }
}
