using System;
using System.Linq;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace GarriTor.Decoder
{
    public unsafe class VorbisDecoder : AAudioDecoderBase, IDisposable
    {
        private AudioDecoderConfiguration configuration;

        // byte[] for the Private Codec Specifc Data for the Header, Comment and CodeBook
        private MediaBuffer<byte> header;
        private MediaBuffer<byte> comm;
        private MediaBuffer<byte> codeBook;

        private global::Decoder.VorbisDecoder* decoder;
        private Boolean m_isDisposed;

        public VorbisDecoder()
            : base()
        {
            // The native object is allocated first and then constructed in place, so a throw from
            // the constructor call must free the raw block here or it leaks.
            global::Decoder.VorbisDecoder* memory = (global::Decoder.VorbisDecoder*)NativeMethods.New(736u);

            try
            {
                // A null allocation leaves decoder null, which DisposeNative tolerates.
                decoder = memory != null ? NativeMethods.VorbisDecoderConstructor(memory) : null;
            }
            catch
            {
                NativeMethods.Delete(memory);
                throw;
            }

            DelegateInvocation.Invoke();
        }

        ~VorbisDecoder()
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
            if (decoder != null)
            {
                // The native destructor runs before the memory is freed; reversing them would
                // touch freed memory.
                NativeMethods.VorbisDecoderDestructor(decoder);
                NativeMethods.Delete(decoder);
            }

            // Clearing the pointer makes a second call a no-op.
            decoder = null;
        }

        /// <summary>
        /// Takes the codec private data (DecoderSpecificData) apart and hands the three headers to the
        /// engine; INIT_ERROR for truncated data or headers the engine refuses.
        /// </summary>
        public override AudioDecoderConfiguration Init(AudioDecoderConfiguration configuration)
        {
            this.configuration = configuration;
            configuration.InitializationStatus = CodecOperationStatus.INIT_ERROR;

            if (DissectDecoderData(configuration.DecoderSpecificData))
            {
                fixed (byte* h = header.Buffer.Array, c = comm.Buffer.Array, b = codeBook.Buffer.Array)
                {
                    if (decoder->Init(h, (UInt32)header.Buffer.Count, c, (UInt32)comm.Buffer.Count, b, (UInt32)codeBook.Buffer.Count))
                        configuration.InitializationStatus = CodecOperationStatus.OK;
                }
            }

            return configuration;
        }

        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return AudioPackets.Drain(inputBuffer, (data, length) => decoder->Decode(data, length), OutputQueue);
        }

        /// <summary>
        /// Splits the codec private data into the three Vorbis headers. Returns false when the two
        /// leading lengths are truncated or exceed the bytes left; the buffer is expected to start
        /// at offset 0 of its array.
        /// </summary>
        Boolean DissectDecoderData(MediaBuffer<byte> inputBuffer)
        {
            // The headers are stored using the Xiph "laced" format to save space, which means that the three lengths are stored, then the three headers are concatenated. The two first lengths are sent before in usual format.
            // The two the first values are bytes. If they are greater than 255, then 255 is added and subtracted from the final value. Repeat until value is not 255.
            // As an example: 00 04 ff 02 47
            // This means 00 is a byte and should be ignored. 04 is the length of the first packet, 255 + 2 = 257 is the length of the second and 47 the length of the third (until the end).

            MemoryStream stream;
            Int32 lengthHeader;
            Int32 lengthComment;
            Int32 lengthCodeBook;

            stream = new MemoryStream(inputBuffer.Buffer.Array, 0, inputBuffer.Buffer.Count);

            stream.ReadByte();// ignore the first byte.

            lengthHeader = GetXiphLength(stream);
            lengthComment = GetXiphLength(stream);

            // The sum is taken in Int64 so two large lengths cannot overflow and pass the check.
            if (lengthHeader < 0 || lengthComment < 0 ||
                (Int64)lengthHeader + (Int64)lengthComment > stream.Length - stream.Position)
            {
                stream.Close();
                return false;
            }

            // The codebook takes whatever remains. With 100 bytes, a 4 byte prefix and lengths 30
            // and 20, it is 100 - 20 - 30 - 4 = 46.
            lengthCodeBook = inputBuffer.Buffer.Count - lengthComment - lengthHeader - (int)stream.Position;

            // Read here
            header = ReadXiphBuffer(stream, lengthHeader);
            comm = ReadXiphBuffer(stream, lengthComment);
            codeBook = ReadXiphBuffer(stream, lengthCodeBook);

            stream.Close();

            return true;
        }

        /// <summary>
        /// Reads one laced length: every 0xFF byte adds 255 and reading continues, the first byte
        /// below 255 ends it. For ff ff 10 the result is 255 + 255 + 16 = 526. Returns -1 if the
        /// stream ends first.
        /// </summary>
        Int32 GetXiphLength(MemoryStream stream)
        {
            Int32 lengthByte;
            Int32 length = 0;

            lengthByte = stream.ReadByte();

            if (lengthByte == 0xFF)
            {

                do
                {
                    length = lengthByte + length;
                    lengthByte = stream.ReadByte();
                }
                while (lengthByte == 0xFF);
            }

            if (lengthByte < 0)
            {
                return -1;
            }

            return length + lengthByte;
        }

        /// <summary>
        /// A short read only trips the assert in debug builds; in release the tail of the array
        /// stays zero.
        /// </summary>
        MediaBuffer<byte> ReadXiphBuffer(MemoryStream stream, Int32 length)
        {
            Byte[] data = new Byte[length];

            Boolean readed = length == stream.Read(data, 0, length);

            Debug.Assert(readed);

            return new MediaBuffer<byte>(data);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Only the disposing path sets m_isDisposed; the finalizer path releases native memory
            // without it, which DisposeNative allows because it nulls the pointer.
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
