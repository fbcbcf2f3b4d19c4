using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GarriTor.Helpers;

namespace GarriTor.Container
{
	public class AVIReader : GarriTor.IReader
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private string filename_;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private unsafe Reader.AVIReader * reader;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private global::System.Collections.Generic.List<global::GarriTor.TrackInfo> tracks_;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private bool m_isDisposed;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Container.AVIReader" />.</summary>
		public unsafe AVIReader()
		{
			this.m_isDisposed = false;
			// The native reader is 504 bytes; Close must free it with the same size.
			Reader.AVIReader* memory = (Reader.AVIReader*)NativeMethods.New(504U);
			bool constructed = false;
			Reader.AVIReader* reader = null;

			try
			{
				// If the allocation returned null, the reader stays null.
				if (memory != null)
				{
					reader = NativeMethods.AVIReaderConstructor(memory);
				}

				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					NativeMethods.Delete(memory, 504U);
				}
			}

			this.reader = reader;
			global::GarriTor.DelegateInvocation.Invoke();
		}

		private void ReleaseOnce()
		{
			if (!(this.m_isDisposed))
			{
				this.Close();

				this.m_isDisposed = true;
			}
		}

		private void ReleaseNative()
		{
			this.Close();
		}

		/// <summary>Intializes the object with supplied arguments.</summary>
		/// <param name="stream">The stream.</param>
		/// <returns>True if initialization is successful else false.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool Init(global::System.IO.Stream stream)
		{
			// Stream input is not supported; this always returns false.
			return false;
		}

		/// <summary>Initializes the object with the supplied file.</summary>
		/// <param name="fileName">The AVI file name.</param>
		/// <returns>True if initialization is successful else false.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool Init(string fileName)
		{
			this.filename_ = fileName;

			if (!NativeMethods.AVIReaderInit(this.reader, fileName))
			{
				return false;
			}

			this.Tracks = new global::System.Collections.Generic.List<global::GarriTor.TrackInfo>();

			for (int track = 0; track < NativeMethods.AVIReaderGetTrackCount(this.reader); track++)
			{
				Reader.StreamTrackInfo info = NativeMethods.AVIReaderGetTrackInfo(this.reader, track);
				this.Tracks.Add(new global::GarriTor.TrackInfo
				{
					TrackNumber = track, Codec = this.StreamTrackToCodec(info.type), IsVideo = info.video, Width = info.width, Height = info.height,
					FrameRate = info.frameRate, Channels = info.channels, SampleRate = info.sampleRate, BitsPerSample = info.bitsPerSample
				});
			}

			return true;
		}

		/// <summary>Returns the next available frame from selected track.</summary>
		/// <param name="track">Track ID.</param>
		/// <returns>Valid
		//  <see cref="GarriTor.MediaBuffer{T}"/> which contains the frame data for the specified track or null if no more frames available.</returns>
		private unsafe global::GarriTor.MediaBuffer<byte> GetNextFrame(int track)
		{
			Network.RawPacket* packet = NativeMethods.AVIReaderGetNextPacket(this.reader, track, false);

			if (packet == null)
			{
				return null;
			}

			byte[] data = new byte[packet->_length];
			global::System.TimeSpan start;
			global::System.TimeSpan duration;
			System.Runtime.InteropServices.Marshal.Copy(new IntPtr(packet->_data), data, 0, data.Length);
			duration = global::GarriTor.Helpers.NumberExtensions.SecondsToTimeSpanAccurate(packet->_duration);
			start = global::GarriTor.Helpers.NumberExtensions.SecondsToTimeSpanAccurate(packet->_pts);
			global::GarriTor.MediaBuffer<byte> output = new GarriTor.MediaBuffer<byte>(data, start, duration);
			output.IsKeyFrame = packet->IsKeyFrame;
			// The native packet cleanup runs, and the packet is then freed as a 104-byte block.
			NativeMethods.RawPacketDestructor(packet);
			NativeMethods.Delete(packet, 104U);

			return output;
		}

		/// <summary>Returns the next available frame from selected track.</summary>
		/// <param name="track">Track.</param>
		/// <returns>Valid
		//  <see cref="GarriTor.MediaBuffer{T}"/> which contains the frame data for the specified track or null if no more frames available.</returns>
		public virtual global::GarriTor.MediaBuffer<byte> GetNextFrame(global::GarriTor.TrackInfo track)
		{
			return this.GetNextFrame(track.TrackNumber);
		}

		/// <summary>Gets the track status.</summary>
		/// <param name="track">Track ID.</param>
		/// <returns>
		///  <see cref="GarriTor.TrackStatus" />.</returns>
		private unsafe global::GarriTor.TrackStatus GetTrackStatus(int track)
		{
			return NativeMethods.AVIReaderGetTrackStatus(this.reader, track);
		}

		/// <summary>Gets the track status.</summary>
		/// <param name="track">Track.</param>
		/// <returns>
		///  <see cref="GarriTor.TrackStatus" />.</returns>
		public virtual unsafe global::GarriTor.TrackStatus GetTrackStatus(global::GarriTor.TrackInfo track)
		{
			return NativeMethods.AVIReaderGetTrackStatus(this.reader, track.TrackNumber);
		}

		/// <summary>Gets or sets the current position inside the internal stream.</summary>
		/// <value>
		///  <see cref="System.TimeSpan" /> value.</value>
		public virtual unsafe global::System.TimeSpan Position
		{
			get
			{
				return global::GarriTor.Helpers.NumberExtensions.SecondsToTimeSpanAccurate(NativeMethods.AVIReaderGetPosition(this.reader));
			}
			set
			{
				NativeMethods.AVIReaderSetPosition(this.reader, value.TotalSeconds);
			}
		}

		/// <summary>Gets or sets the Container Tracks.</summary>
		/// <value> IList&lt;TrackInfo&gt; reference.</value>
		public virtual global::System.Collections.Generic.List<global::GarriTor.TrackInfo> Tracks
		{
			get
			{
				return this.tracks_;
			}
			protected set
			{
				this.tracks_ = value;
			}
		}

		/// <summary>Gets the TrackInfo object.</summary>
		/// <param name="track">Track ID</param>
		/// <returns>
		///  <see cref="GarriTor.TrackInfo" /> object of the specified track.</returns>
		private global::GarriTor.TrackInfo GetTrack(int track)
		{
			// Indexes Tracks by list position and throws if Tracks is null or the index is out of
			// range.
			return this.Tracks[track];
		}

		private unsafe void Close()
		{
			if (this.reader != null)
			{
				NativeMethods.AVIReaderDestructor(this.reader);
				NativeMethods.Delete(this.reader, 504U);
			}

			this.reader = null;
		}

		/// <summary>
		/// Maps native track types onto public codec values; H263 and generic video both map to H263,
		/// and unknown types fall back to None, the same as Audio.
		/// </summary>
		private global::GarriTor.Codec StreamTrackToCodec(Reader.StreamTrackInfo.StreamTrackType stt)
		{
			switch (stt)
			{
			case (Reader.StreamTrackInfo.StreamTrackType.Audio):
			{
				return Codec.None;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.AudioCbr):
			{
				return Codec.AudioCbr;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.AudioVbr):
			{
				return Codec.AudioVbr;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Application):
			{
				return Codec.Application;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Control):
			{
				return Codec.Control;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Divx4):
			{
				return Codec.DIVX4;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Divx5):
			{
				return Codec.DIVX5;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Dv):
			{
				return Codec.DV;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Dxn):
			{
				return Codec.DXN;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Flv1):
			{
				return Codec.FLV1;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Flv4):
			{
				return Codec.FLV4;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.H263):
			{
				return Codec.H263;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Video):
			{
				return Codec.H263;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Vp6):
			{
				return Codec.VP6;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.X264):
			{
				return Codec.H264;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Xvid):
			{
				return Codec.MPEG4;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.G7231):
			{
				return Codec.SpeechCodecG723;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Mp3):
			{
				return Codec.AudioCodecMP3;
			}

			case (Reader.StreamTrackInfo.StreamTrackType.WavLaw):
			{
				return Codec.SpeechCodecWAVLAW;
			}

			default:
			{
				return Codec.None;
			}
			}
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseOnce();
			}
			else
			{
				this.Close();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
