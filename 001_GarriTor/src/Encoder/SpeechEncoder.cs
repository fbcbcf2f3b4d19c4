namespace GarriTor.Encoder
{
	public partial class SpeechEncoder : ISpeechEncoder
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private unsafe global::Encoder.SpeechEncoder * encoder;

		private unsafe InternalSpeechEncoder * piml;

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
			global::Encoder.SpeechEncoder* local1 = ((global::Encoder.SpeechEncoder*)(NativeMethods.New(84U)));
			bool local2 = false;

			try
			{
				if (local1 != null)
				{
					local1 = NativeMethods.SpeechEncoderConstructor(local1);
				}

				local2 = true;
			}
			finally
			{
				// Frees the raw block only when the in-place constructor threw, so a failed
				// construction does not leak and a successful one is not freed here.
				if (!local2)
				{
					NativeMethods.Delete(((void *)((global::Encoder.SpeechEncoder*)(local1))), 84U);
				}
			}

			this.encoder = local1;
			// The stream type is set to value 1 right after construction, so a new encoder always
			// starts with that stream type until StreamType is assigned.
			NativeMethods.SpeechEncoderSetStreamType(local1, (global::Encoder.SpeechEncoder.StreamType) (1));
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
			global::Encoder.SpeechEncoder* local1 = this.encoder;

			if (local1 != null)
			{
				NativeMethods.SpeechEncoderDestructor(local1);
				NativeMethods.Delete(((void *)((global::Encoder.SpeechEncoder*)(local1))), 84U);
			}

			this.encoder = null;
		}

		/// <summary>Initializes the codec for operation.</summary>
		/// <returns>True if codec intialization succeeded, else false.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool Init()
		{
			bool local1 = true;
			// Init runs under a lock shared by all speech encoders from the codec factory, so
			// native initialization never runs on two encoders at once.
			global::msclr.@lock local2 = new global::msclr.@lock(GarriTor.Encoder.SpeechCodecFactory.GetEncoderSync());
			bool local3;

			try
			{
				string local4 = "The codec was not set on the speech encoder.";
				byte local5 = ((byte) ((this.isCodecSet == local1) ? 1 : 0));
				// Init requires SetCodec to have been called first; without it the precondition
				// fails before any native call.
				global::GarriTor.Helpers.Precondition.Evaluate(local5 != 0, local4);
				local3 = NativeMethods.SpeechEncoderInit(this.encoder);
			}
			finally
			{
				((global::System.IDisposable)local2).Dispose();
			}

			return local3;
		}

		/// <summary>Sets the
		//  <see cref="GarriTor.Codec" /> for this encoder.</summary>
		/// <param name="codec">
		///  <see cref="GarriTor.Codec" /> value.</param>
		public virtual unsafe void SetCodec(global::GarriTor.Codec codec)
		{
			this.sdCodec = codec;

			// Maps the public codec value onto the native codec type; the numbers are values of
			// the public codec enumeration, and 38 through 54 are the only ones handled.
			switch (((int) (codec)))
			{
			case (38):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_PCMMULAW;

				break;

			}

			case (39):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_PCMALAW;

				break;

			}

			case (40):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_GSMAMR;

				break;

			}

			// Value 41 leaves encoderCodec unchanged, so the native encoder receives whatever
			// codec was set before, or the field's default on a first call.
			case (41):
			{
				break;

			}

			case (42):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G7222;

				break;

			}

			case (43):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G722;

				break;

			}

			case (44):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G726;

				break;

			}

			case (45):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_ILBC;

				break;

			}

			case (46):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_PCM;

				break;

			}

			case (47):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G1111;

				break;

			}

			case (48):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_G7231;

				break;

			}

			case (49):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_MP3;

				break;

			}

			case (50):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_WAVLAW;

				break;

			}

			case (51):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_MP3PRO;

				break;

			}

			case (52):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_MP2;

				break;

			}

			case (53):
			{
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_SPEEX;

				break;

			}

			// Value 54 selects no codec, and it still counts as a codec being set, so Init may
			// proceed.
			case (54):
			{
				this.isCodecSet = true;
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_NONE;
				NativeMethods.SpeechEncoderSetCodec(this.encoder, global::Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_NONE);

				return;
			}
			}

			// Any value outside 38 to 54 also reaches this call with the previous encoderCodec and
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
				// Native getters return a 64-bit value that is truncated to int; values above
				// int.MaxValue wrap.
				ulong local1 = NativeMethods.SpeechEncoderGetSampleRate(this.encoder);

				return ((int) (local1));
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
				ulong local1 = NativeMethods.SpeechEncoderGetBitsPerSample(this.encoder);

				return ((int) (local1));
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
				ulong local1 = NativeMethods.SpeechEncoderGetChannels(this.encoder);

				return ((int) (local1));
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
				ulong local1 = NativeMethods.SpeechEncoderGetMaximumInputDataLength(this.encoder);

				return ((int) (local1));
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
				ulong local1 = NativeMethods.SpeechEncoderGetOutputBitrate(this.encoder);

				return ((int) (local1));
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
				ulong local1 = NativeMethods.SpeechEncoderGetPacketDuration(this.encoder);

				return ((int) (local1));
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
				ulong local1 = NativeMethods.SpeechEncoderGetPayloadType(this.encoder);

				return ((int) (local1));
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
				global::GarriTor.SpeechStreamType local1 = NativeMethods.SpeechEncoderGetStreamType(this.encoder);

				return local1;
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
			int local2;
			byte[] local3;
			int local5 = inputBuffer.Buffer.Count;
			local2 = inputBuffer.Buffer.Offset;
			local3 = inputBuffer.Buffer.Array;
			// Encodes only the Count bytes that start at Offset in the array segment, not the
			// whole underlying array.
			byte[] local4 = this.EncodeToBuffer(local3, local2, local5);

			// A null result from the encoder is passed through as null rather than as an empty
			// buffer.
			if (local4 == null)
			{
				return null;
			}

			// The output buffer takes the input's metadata, so its timestamps match the input PCM
			// buffer.
			return new GarriTor.MediaBuffer<byte>(local4).CopyMetaDataFrom(inputBuffer);
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			// On explicit dispose, ReleaseOnce guards against double release; on the finalizer
			// path the native block is released directly.
			if (A_0)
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
