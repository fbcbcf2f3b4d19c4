/*
 * Wraps a native encoder object held through a raw pointer. Init passes channels, sample rate and
 * bits per sample, and Transform feeds input through AudioPackets.Drain into OutputQueue.
 * GetDecoderConfigurationInfo packs the engine's three header blocks into one private-data array,
 * built once and cached. The array uses the layout that VorbisDecoder.DissectDecoderData takes
 * apart: a leading byte, two lengths, then the header, comment and codebook bytes, with the
 * codebook length left implied.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using GarriTor.Container;

namespace GarriTor.Encoder
{
    public unsafe class VorbisEncoder : AAudioEncoderBase, IDisposable
    {
        /// <summary>
        /// Cached private data; null until GetDecoderConfigurationInfo first builds it, then reused
        /// by every later call.
        /// </summary>
        private Byte[] privateData;
        private global::Encoder.VorbisEncoder* encoder;
        private Boolean m_isDisposed;

        public VorbisEncoder()
            : base()
        {
            // 344 bytes of native memory for the object constructed in place below.
            global::Encoder.VorbisEncoder* memory = (global::Encoder.VorbisEncoder*)NativeMethods.New(344u);

            try
            {
                encoder = memory != null ? NativeMethods.VorbisEncoderConstructor(memory) : null;
            }
            catch
            {
                NativeMethods.Delete(memory);
                throw;
            }

            m_isDisposed = false;
            privateData = null;

            DelegateInvocation.Invoke();
            base.Codec = Codec.AudioCodecVorbis;
        }

        ~VorbisEncoder()
        {
            Dispose(false);
        }

        private void DisposeManaged()
        {
            if (m_isDisposed == false)
            {
                DisposeNative();

                // note disposing has been done.
                m_isDisposed = true;
            }
        }

        private unsafe void DisposeNative()
        {
            if (encoder != null)
            {
                // The destructor runs first, then Delete frees the raw block.
                NativeMethods.VorbisEncoderDestructor(encoder);
                NativeMethods.Delete(encoder);
            }

            encoder = null;
        }

        /// <summary>
        /// Hands the PCM format to the engine, which builds the three Vorbis headers from it.
        /// </summary>
        public override AudioEncoderConfiguration Init(AudioEncoderConfiguration configuration)
        {
            configuration.InitializationStatus = encoder->Init(configuration.Channels, configuration.Samplerate, configuration.BitsPerSample)
                ? CodecOperationStatus.OK : CodecOperationStatus.INIT_ERROR;

            return configuration;
        }

        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return AudioPackets.Drain(inputBuffer, (data, length) => encoder->Encode(data, length), OutputQueue);
        }

        public virtual UInt32 GetUnEncodedBytes()
        {
            // Always 0; no count of buffered bytes is reported.
            return 0;
        }

        public unsafe override GarriTor.MediaBuffer<byte> GetDecoderConfigurationInfo()
        {
            // Built only on the first call; later calls wrap the cached array, even if the
            // engine's headers change afterwards.
            if (privateData == null)
            {
                byte[] buffer;

                global::Encoder.VorbisCodecPrivate* codecPrivate = (global::Encoder.VorbisCodecPrivate*)encoder->v;

                EbmlWriter writer = EbmlWriter.CreateMemoryWriter();
                // Leading byte that DissectDecoderData skips. Only two lengths follow it, because
                // the codebook length is whatever remains.
                writer.WriteByte(0x02);

                writer.WriteXiphInt(codecPrivate->HeaderLength);
                writer.WriteXiphInt(codecPrivate->CommentLength);

                buffer = new Byte[codecPrivate->HeaderLength];
                // Each block is copied from native memory into a managed array before it is
                // written. For example, a 30-byte header, a 45-byte comment and a 3000-byte
                // codebook follow the length bytes as 3075 bytes, in that order.
                Marshal.Copy((IntPtr)codecPrivate->header, buffer, 0, codecPrivate->HeaderLength);
                writer.WriteBytes(buffer);

                buffer = new Byte[codecPrivate->CommentLength];
                Marshal.Copy((IntPtr)codecPrivate->comment, buffer, 0, codecPrivate->CommentLength);
                writer.WriteBytes(buffer);

                buffer = new Byte[codecPrivate->CodeBookLength];
                Marshal.Copy((IntPtr)codecPrivate->codebook, buffer, 0, codecPrivate->CodeBookLength);
                writer.WriteBytes(buffer);

                privateData = new Byte[writer.BaseStream.Length];
                // Rewinds the memory writer so the whole stream, starting at the 0x02 byte, is
                // read into privateData.
                writer.BaseStream.Position = 0;
                writer.BaseStream.Read(privateData, 0, (Int32)writer.BaseStream.Length);
            }

            // Returns a new MediaBuffer on each call, all of them sharing the one cached array.
            return new MediaBuffer<byte>(privateData);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
                DisposeManaged();
            else
                DisposeNative();
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
