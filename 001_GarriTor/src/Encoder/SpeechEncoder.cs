namespace GarriTor.Encoder
{
	public partial class SpeechEncoder : ISpeechEncoder
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private unsafe global::Encoder.SpeechEncoder * encoder;

		private unsafe InternalSpeechEncoder * pimpl;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private global::Encoder.SpeechEncoder.CodecTypes encoderCodec;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private global::GarriTor.Codec sdCodec;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private bool m_isDisposed;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private bool isCodecSet;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Encoder.SpeechEncoder" />.</summary>
		public unsafe SpeechEncoder()
		{
			m_isDisposed = false;
			NativeMethods.GetTickCount();

			// The native encoder is allocated as an 84-byte block and then constructed in place;
			// the same size must be passed to delete wherever this block is freed.
			global::Encoder.SpeechEncoder* memory = (global::Encoder.SpeechEncoder*)NativeMethods.New(84U);
			bool constructed = false;

			try
			{
				if (memory != null)
				{
					memory = NativeMethods.SpeechEncoderConstructor(memory);
				}

				constructed = true;
			}
			finally
			{
				// Frees the raw block only when the in-place constructor threw, so a failed
				// construction does not leak and a successful one is not freed here.
				if (!constructed)
				{
					NativeMethods.Delete(memory, 84U);
				}
			}

			this.encoder = memory;
			// The stream type is set to value 1 right after construction, so a new encoder always
			// starts with that stream type until StreamType is assigned.
			NativeMethods.SpeechEncoderSetStreamType(memory, (global::Encoder.SpeechEncoder.StreamType)1);
			global::GarriTor.DelegateInvocation.Invoke();
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		private void ReleaseOnce()
		{
			if (!(this.m_isDisposed))
			{
				this.ReleaseNative();

				this.m_isDisposed = true;
			}
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		private unsafe void ReleaseNative()
		{
			// Calls the native teardown before freeing the block, and nulls the field afterwards
			// so a second release does nothing.
			if (this.encoder != null)
			{
				NativeMethods.SpeechEncoderDestructor(this.encoder);
				NativeMethods.Delete(this.encoder, 84U);
			}

			this.encoder = null;
		}

		/// <summary>Initializes the codec for operation.</summary>
		/// <returns>True if codec intialization succeeded, else false.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool Init()
		{
			// Init runs under a lock shared by all speech encoders from the codec factory, so
			// native initialization never runs on two encoders at once.
			global::msclr.@lock initLock = new global::msclr.@lock(GarriTor.Encoder.SpeechCodecFactory.GetEncoderSync());
			bool initialized;

			try
			{
				// Init requires SetCodec to have been called first; without it the precondition
				// fails before any native call.
				global::GarriTor.Helpers.Precondition.Evaluate(this.isCodecSet, "The codec was not set on the speech encoder.");
				initialized = NativeMethods.SpeechEncoderInit(this.encoder);
			}
			finally
			{
				initLock.Dispose();
			}

			return initialized;
		}

		/// <summary>Sets the
		//  <see cref="GarriTor.Codec" /> for this encoder.</summary>
		/// <param name="codec">
		///  <see cref="GarriTor.Codec" /> value.</param>
		public virtual unsafe void SetCodec(global::GarriTor.Codec codec)
		{
			this.sdCodec = codec;

			// Maps the public codec value onto the native codec type; SpeechCodecPCMMULAW through
			// SpeechCodecNone are the only ones handled.
			switch (codec)
			{
			case Codec.SpeechCodecPCMMULAW:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_PCMMULAW;

				break;

			}

			case Codec.SpeechCodecPCMALAW:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_PCMALAW;

				break;

			}

			case Codec.SpeechCodecAMR:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_GSMAMR;

				break;

			}

			// Value 41 leaves encoderCodec unchanged, so the native encoder receives whatever
			// codec was set before, or the field's default on a first call.
			case (Codec)41:
			{
				break;

			}

			case Codec.SpeechCodecAMRWideband:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G7222;

				break;

			}

			case Codec.SpeechCodecG722:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G722;

				break;

			}

			case Codec.SpeechCodecG726_32:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G726;

				break;

			}

			case Codec.SpeechCodecILBC:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_ILBC;

				break;

			}

			case Codec.SpeechCodecPCM:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_PCM;

				break;

			}

			case Codec.SpeechCodecG1111:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G1111;

				break;

			}

			case Codec.SpeechCodecG723:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G7231;

				break;

			}

			case Codec.AudioCodecMP3:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_MP3;

				break;

			}

			case Codec.SpeechCodecWAVLAW:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_WAVLAW;

				break;

			}

			case Codec.SpeechCodecMP3PRO:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_MP3PRO;

				break;

			}

			case Codec.SpeechCodecMP2:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_MP2;

				break;

			}

			case Codec.SpeechCodecSpeex:
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_SPEEX;

				break;

			}

			// SpeechCodecNone selects no codec, and it still counts as a codec being set, so Init may
			// proceed.
			case Codec.SpeechCodecNone:
			{
				this.isCodecSet = true;
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_NONE;
				NativeMethods.SpeechEncoderSetCodec(this.encoder, global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_NONE);

				return;
			}
			}

			// Any value not listed above also reaches this call with the previous encoderCodec and
			// marks the codec as set.
			NativeMethods.SpeechEncoderSetCodec(this.encoder, this.encoderCodec);
			this.isCodecSet = true;
		}

		/// <summary>Returns the
		//  <see cref="GarriTor.Codec" /> currently set for this encoder.</summary>
		/// <returns>
		///  <see cref="GarriTor.Codec" /> value.</returns>
		public virtual global::GarriTor.Codec GetCodec()
		{
			return this.sdCodec;
		}

		/// <summary>Gets or sets the input sample rate.</summary>
		/// <value>Input sample rate value.</value>
		public virtual unsafe int InputSampleRate
		{
			get
			{
				// Native getters return an unsigned value that is cast to int; values above
				// int.MaxValue wrap.
				return (int)NativeMethods.SpeechEncoderGetSampleRate(this.encoder);
			}
			set
			{
				// Negative values become large unsigned numbers when passed to the native setter.
				NativeMethods.SpeechEncoderSetSampleRate(this.encoder, ((uint) (value)));
			}
		}

		/// <summary>Gets or sets the input bits per sample.</summary>
		/// <value>Input bits per sample value.</value>
		public unsafe int InputBitsPerSample
		{
			get
			{
				return (int)NativeMethods.SpeechEncoderGetBitsPerSample(this.encoder);
			}
			set
			{
				NativeMethods.SpeechEncoderSetBitsPerSample(this.encoder, ((uint) (value)));
			}
		}

		/// <summary>Gets or sets the input channels.</summary>
		/// <value>Input channels value.</value>
		public virtual unsafe int InputChannels
		{
			get
			{
				return (int)NativeMethods.SpeechEncoderGetChannels(this.encoder);
			}
			set
			{
				NativeMethods.SpeechEncoderSetChannels(this.encoder, ((uint) (value)));
			}
		}

		/// <summary>Gets or sets the maximum input data length.</summary>
		/// <value>Maximum input data length value.</value>
		public unsafe int MaximumInputDataLength
		{
			get
			{
				return (int)NativeMethods.SpeechEncoderGetMaximumInputDataLength(this.encoder);
			}
			set
			{
				NativeMethods.SpeechEncoderSetMaximumInputDataLength(this.encoder, ((uint) (value)));
			}
		}

		/// <summary>Gets or sets the output bitrate.</summary>
		/// <value>Output bitrate value.</value>
		public virtual unsafe int OutputBitrate
		{
			get
			{
				return (int)NativeMethods.SpeechEncoderGetOutputBitrate(this.encoder);
			}
			set
			{
				NativeMethods.SpeechEncoderSetOutputBitrate(this.encoder, ((uint) (value)));
			}
		}

		/// <summary>Gets or sets the packet duration.</summary>
		/// <value>Packet duration value.</value>
		public virtual unsafe int PacketDuration
		{
			get
			{
				return (int)NativeMethods.SpeechEncoderGetPacketDuration(this.encoder);
			}
			set
			{
				NativeMethods.SpeechEncoderSetPacketDuration(this.encoder, ((uint) (value)));
			}
		}

		/// <summary>Gets or sets the payload type.</summary>
		/// <value>Payload type value.</value>
		public virtual unsafe int PayloadType
		{
			get
			{
				return (int)NativeMethods.SpeechEncoderGetPayloadType(this.encoder);
			}
			set
			{
				NativeMethods.SpeechEncoderSetPayloadType(this.encoder, ((uint) (value)));
			}
		}

		/// <summary>Gets or sets the
		//  <see cref="GarriTor.SpeechStreamType" />.</summary>
		/// <value>SpeechStreamType value.</value>
		public unsafe global::GarriTor.SpeechStreamType StreamType
		{
			get
			{
				return NativeMethods.SpeechEncoderGetStreamType(this.encoder);
			}
			set
			{
				NativeMethods.SpeechEncoderSetStreamType(this.encoder, value);
			}
		}

		/// <summary>Encodes to buffer.</summary>
		/// <param name="inputBuffer">The input buffer (PCM).</param>
		/// <returns>
		///  <see cref="GarriTor.MediaBuffer{T}" />.</returns>
		public virtual global::GarriTor.MediaBuffer<byte> EncodeToBuffer(global::GarriTor.MediaBuffer<byte> inputBuffer)
		{
			// Encodes only the Count bytes that start at Offset in the array segment, not the
			// whole underlying array.
			byte[] encoded = this.EncodeToBuffer(inputBuffer.Buffer.Array, inputBuffer.Buffer.Offset, inputBuffer.Buffer.Count);

			// A null result from the encoder is passed through as null rather than as an empty
			// buffer.
			if (encoded == null)
			{
				return null;
			}

			// The output buffer takes the input's metadata, so its timestamps match the input PCM
			// buffer.
			return new GarriTor.MediaBuffer<byte>(encoded).CopyMetaDataFrom(inputBuffer);
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// On explicit dispose, ReleaseOnce guards against double release; on the finalizer
			// path the native block is released directly.
			if (disposing)
			{
				this.ReleaseOnce();
			}
			else
			{
				this.ReleaseNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
