/*
 * Wraps a native speech decoder held through a raw pointer and lets callers choose one speech
 * codec for it. The constructor allocates 48 bytes, constructs the native object in place and sets
 * the stream type to normal through the native setter. SetCodec maps the managed Codec value onto
 * the native CodecTypes and succeeds at most once. Stream type and maximum input length are read
 * and written directly on the native object, while Bitrate lives only in a managed field. Disposal
 * destroys the native object and frees its 48 bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GarriTor.Helpers;
using CodecTypes = global::Decoder.SpeechDecoder.CodecTypes;

namespace GarriTor.Decoder
{
    public unsafe partial class SpeechDecoder : ISpeechDecoder
    {
        /// <summary>
        /// Raw pointer to the native decoder; it is null after DisposeNative, or when the
        /// allocation returned null.
        /// </summary>
        private global::Decoder.SpeechDecoder* decoder;
        /// <summary>
        /// Native codec id chosen in SetCodec; sdCodec keeps the managed value that GetCodec
        /// reports.
        /// </summary>
        private CodecTypes decoderCodec;
        private Codec sdCodec;
        private Boolean m_isDisposed;
        /// <summary>
        /// Guards SetCodec so the codec is set at most once per instance.
        /// </summary>
        private Boolean isCodecSet;
        private ISpeechDecoderSpecificConfiguration codecSpecificConfiguration;

        /// <summary>
        /// Constructor for the speech decoder.
        /// </summary>
        public SpeechDecoder()
        {
            global::Decoder.SpeechDecoder* memory = (global::Decoder.SpeechDecoder*)NativeMethods.New(48u);

            try
            {
                decoder = memory != null ? NativeMethods.SpeechDecoderConstructor(memory) : null;
            }
            catch
            {
                // Sized delete with the same 48 bytes used for the allocation; it runs only
                // because the native constructor threw.
                NativeMethods.Delete(memory, 48u);
                throw;
            }

            // Runs after the pointer is assigned, because the setter passes decoder to native
            // code.
            StreamType = SpeechStreamType.STREAM_TYPE_NORMAL;

            DelegateInvocation.Invoke();
        }

        ~SpeechDecoder()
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
                NativeMethods.SpeechDecoderDestructor(decoder);
                // The destructor runs first, then the 48-byte block it lived in is freed.
                NativeMethods.Delete(decoder, 48u);
            }

            decoder = null;
        }

        /// <summary>
        /// Sets the codec, can only be done once.
        /// </summary>
        /// <param name="codec">the codec actually in use</param>
        public virtual void SetCodec(Codec codec, ISpeechDecoderSpecificConfiguration speechDecoderSpecificConfiguration)
        {
            Precondition.Evaluate(speechDecoderSpecificConfiguration != null, "Setting codec specific configuration must contain a valid instance");

            // First set codec.
            SetCodec(codec);

            // Stored only after SetCodec(codec) returns, so a codec rejected by its default case
            // leaves the previous configuration in place.
            this.codecSpecificConfiguration = speechDecoderSpecificConfiguration;
        }

        public virtual void SetCodec(Codec codec, SpeechDecoderCodecSpecificValue codecSpecificValue)
        {
            SetCodec(codec);

            // The value reaches the native object only after the codec mapping, so an unsupported
            // codec throws before anything is passed to native code.
            NativeMethods.SpeechDecoderSetCodecSpecificValue(decoder, codecSpecificValue);
        }

        public virtual void SetCodec(Codec codec)
        {
            // A second call fails this check, even with the same codec.
            Precondition.Evaluate(!isCodecSet, "The codec can only be set once.");

            // Maps each supported Codec to its native CodecTypes value, and the names do not
            // always match. For example, SpeechCodecEVRC becomes CodecTypeEVRCB, and
            // SpeechCodecAMRWbP becomes CodecTypeAMRWBPLUS while SpeechCodecAMRwb_Plus becomes
            // CodecTypeAMR_WB_plus.
            switch (codec)
            {
                case Codec.SpeechCodecAMR:
                    decoderCodec = CodecTypes.CodecTypeAMR;
                    break;
                case Codec.SpeechCodecAMRNarrowband:
                    decoderCodec = CodecTypes.CodecTypeAMR_NB;
                    break;
                case Codec.SpeechCodecAMRWideband:
                    decoderCodec = CodecTypes.CodecTypeAMR_WB;
                    break;
                case Codec.SpeechCodecAMRwb_Plus:
                    decoderCodec = CodecTypes.CodecTypeAMR_WB_plus;
                    break;
                case Codec.SpeechCodecAMRWBE:
                    decoderCodec = CodecTypes.CodecTypeAMRWB_E;
                    break;
                case Codec.SpeechCodecAMRNBE:
                    decoderCodec = CodecTypes.CodecTypeAMRNB_E;
                    break;
                case Codec.SpeechCodecAMRWbP:
                    decoderCodec = CodecTypes.CodecTypeAMRWBPLUS;
                    break;
                case Codec.SpeechCodecG722:
                    decoderCodec = CodecTypes.CodecTypeG722;
                    break;
                case Codec.SpeechCodecG723:
                    decoderCodec = CodecTypes.CodecTypeG723;
                    break;
                case Codec.SpeechCodecG729:
                    decoderCodec = CodecTypes.CodecTypeG729;
                    break;
                case Codec.SpeechCodecG729N:
                    decoderCodec = CodecTypes.CodecTypeG729N;
                    break;
                case Codec.SpeechCodecG726_40:
                    decoderCodec = CodecTypes.CodecTypeG726_40;
                    break;
                case Codec.SpeechCodecG726_32:
                    decoderCodec = CodecTypes.CodecTypeG726_32;
                    break;
                case Codec.SpeechCodecG726_24:
                    decoderCodec = CodecTypes.CodecTypeG726_24;
                    break;
                case Codec.SpeechCodecG726_16:
                    decoderCodec = CodecTypes.CodecTypeG726_16;
                    break;
                case Codec.SpeechCodecEVRC:
                    decoderCodec = CodecTypes.CodecTypeEVRCB;
                    break;
                case Codec.SpeechCodecEVRC0:
                    decoderCodec = CodecTypes.CodecTypeEVRCB0;
                    break;
                case Codec.SpeechCodecEVRC1:
                    decoderCodec = CodecTypes.CodecTypeEVRCB1;
                    break;
                case Codec.SpeechCodecQCELP:
                    decoderCodec = CodecTypes.CodecTypeQCELP;
                    break;
                case Codec.SpeechCodecGSMHR:
                    decoderCodec = CodecTypes.CodecTypeGSM_HR;
                    break;
                case Codec.SpeechCodeciSAC:
                    decoderCodec = CodecTypes.CodecTypeiSAC;
                    break;
                case Codec.SpeechCodecSiren:
                    decoderCodec = CodecTypes.CodecTypeSiren;
                    break;
                default:
                    throw new Exception("Unsupported codec used in SetCodec.");
            }

            // Set last, so a throw from the default case leaves the decoder free to take another
            // codec and GetCodec does not report the rejected one.
            sdCodec = codec;
            isCodecSet = true;
        }

        /// <summary>
        /// returns the codec for the speech decoder.
        /// </summary>
        /// <returns>the codec</returns>
        public virtual Codec GetCodec()
        {
            // Before any successful SetCodec this returns default(Codec), the enum's zero value.
            return sdCodec;
        }

        /// <summary>
        /// Defaults to 64000 bits per second until the property is set.
        /// </summary>
        private uint bitrate = 64000;

        /// <summary>
        /// Sets the bitrate for the codec (bits per second).
        /// </summary>
        public virtual Int32 Bitrate
        {
            // The int-to-uint casts round-trip under default unchecked arithmetic; for example, -1
            // is stored as 4294967295 and read back as -1.
            set { this.bitrate = (uint)value; }
            get { return (Int32)bitrate; }
        }

        /// <summary>
        /// Gets the maximum input length required.
        /// </summary>
        public virtual Int32 MaximumInputDataLength
        {
            get { return (Int32)NativeMethods.SpeechDecoderGetMaximumInputDataLength(decoder); }

            set
            {
                // Negative values wrap in the cast; for example, -1 reaches native code as
                // 4294967295.
                NativeMethods.SpeechDecoderSetMaximumInputDataLength(decoder, (UInt32)value);
            }
        }

        /// <summary>
        /// Decodes a buffer of data.
        /// </summary>
        /// <param name="buffer">buffer to decode.</param>
        /// <returns>decoded buffer.</returns>
        public virtual OffsetBuffer<byte> Decode(OffsetBuffer<byte> buffer)
        {
            // Passes the segment's array, offset and count to the array overload of Decode.
            Byte[] returnBuffer = Decode(buffer.Array, buffer.Offset, buffer.Count);

            if (returnBuffer != null)
            {
                return new OffsetBuffer<byte>(returnBuffer);
            }

            // A null result from the array overload comes back as null, not as an empty buffer.
            return null;
        }

        /// <summary>
        /// Type of stream.
        /// </summary>
        public virtual SpeechStreamType StreamType
        {
            get { return NativeMethods.SpeechDecoderGetStreamType(decoder); }

            set
            {
                // Written directly to the native object, so it needs a live decoder pointer.
                NativeMethods.SpeechDecoderSetStreamType(decoder, value);
            }
        }


        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Dispose() takes the flagged path; the finalizer goes straight to DisposeNative,
            // which tolerates a null pointer.
            if (disposing)
                DisposeManaged();
            else
                DisposeNative();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // The native object is already gone, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
