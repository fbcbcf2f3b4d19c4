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
			Reader.AVIReader* local2 = ((Reader.AVIReader*)(NativeMethods.New(504U)));
			bool local3 = false;
			Reader.AVIReader* local1 = null;

			try
			{
				// If the allocation returned null, the reader stays null.
				if ((local2) != null)
				{
					local1 = NativeMethods.AVIReaderConstructor(local2);
				}

				local3 = true;
			}
			finally
			{
				if (!local3)
				{
					NativeMethods.Delete(((void *)((Reader.AVIReader*)(local2))), 504U);
				}
			}

			this.reader = local1;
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

			for (int local1 = 0; local1 < NativeMethods.AVIReaderGetTrackCount(this.reader); local1++)
			{
				Reader.StreamTrackInfo local2 = NativeMethods.AVIReaderGetTrackInfo(this.reader, local1);
				this.Tracks.Add(new global::GarriTor.TrackInfo
				{
					TrackNumber = local1, Codec = this.StreamTrackToCodec(local2.type), IsVideo = local2.video, Width = local2.width, Height = local2.height,
					FrameRate = local2.frameRate, Channels = local2.channels, SampleRate = local2.sampleRate, BitsPerSample = local2.bitsPerSample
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
			Network.RawPacket* local1 = NativeMethods.AVIReaderGetNextPacket(this.reader, track, false);

			if (local1 == (null))
			{
				return null;
			}

			byte[] local4 = new byte[local1->_length];
			global::System.TimeSpan local5;
			global::System.TimeSpan local6;
			System.IntPtr local7 = new IntPtr(local1->_data);
			System.Runtime.InteropServices.Marshal.Copy(local7, local4, 0, local4.Length);
			local6 = global::GarriTor.Helpers.NumberExtensions.SecondsToTimeSpanAccurate(local1->_duration);
			local5 = global::GarriTor.Helpers.NumberExtensions.SecondsToTimeSpanAccurate(local1->_pts);
			global::GarriTor.MediaBuffer<byte> local8 = new GarriTor.MediaBuffer<byte>(local4, local5, local6);
			local8.IsKeyFrame = local1->IsKeyFrame;
			// The native packet cleanup runs, and the packet is then freed as a 104-byte block.
			NativeMethods.RawPacketDestructor(local1);
			NativeMethods.Delete(((void *)((Network.RawPacket*)(local1))), 104U);

			return local8;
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
			global::GarriTor.TrackStatus local1 = NativeMethods.AVIReaderGetTrackStatus(this.reader, track);

			return local1;
		}

		/// <summary>Gets the track status.</summary>
		/// <param name="track">Track.</param>
		/// <returns>
		///  <see cref="GarriTor.TrackStatus" />.</returns>
		public virtual unsafe global::GarriTor.TrackStatus GetTrackStatus(global::GarriTor.TrackInfo track)
		{
			Reader.AVIReader* local1 = this.reader;
			int local2 = track.TrackNumber;
			global::GarriTor.TrackStatus local3 = NativeMethods.AVIReaderGetTrackStatus(local1, local2);

			return local3;
		}

		/// <summary>Gets or sets the current position inside the internal stream.</summary>
		/// <value>
		///  <see cref="System.TimeSpan" /> value.</value>
		public virtual unsafe global::System.TimeSpan Position
		{
			get
			{
				double local1 = NativeMethods.AVIReaderGetPosition(this.reader);
				global::System.TimeSpan local2 = global::GarriTor.Helpers.NumberExtensions.SecondsToTimeSpanAccurate(local1);

				return local2;
			}
			set
			{
				Reader.AVIReader* local1 = this.reader;
				double local2 = value.TotalSeconds;
				NativeMethods.AVIReaderSetPosition(local1, local2);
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
			global::GarriTor.TrackInfo local1 = this.Tracks[track];

			return local1;
		}

		private unsafe void Close()
		{
			Reader.AVIReader* local1 = this.reader;

			if (local1 != null)
			{
				NativeMethods.AVIReaderDestructor(local1);
				NativeMethods.Delete(((void *)((Reader.AVIReader*)(local1))), 504U);
			}

			this.reader = null;
		}

		/// <summary>
		/// Maps native track types onto public codec values; H263 and generic video both map to 20,
		/// and unknown types fall back to 0, the same as Audio.
		/// </summary>
		private global::GarriTor.Codec StreamTrackToCodec(Reader.StreamTrackInfo.StreamTrackType stt)
		{
			switch (stt)
			{
			case (Reader.StreamTrackInfo.StreamTrackType.Audio):
			{
				return ((GarriTor.Codec)(0));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.AudioCbr):
			{
				return ((GarriTor.Codec)(1));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.AudioVbr):
			{
				return ((GarriTor.Codec)(2));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Application):
			{
				return ((GarriTor.Codec)(3));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Control):
			{
				return ((GarriTor.Codec)(4));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Divx4):
			{
				return ((GarriTor.Codec)(5));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Divx5):
			{
				return ((GarriTor.Codec)(6));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Dv):
			{
				return ((GarriTor.Codec)(8));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Dxn):
			{
				return ((GarriTor.Codec)(10));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Flv1):
			{
				return ((GarriTor.Codec)(11));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Flv4):
			{
				return ((GarriTor.Codec)(15));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.H263):
			{
				return ((GarriTor.Codec)(20));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Video):
			{
				return ((GarriTor.Codec)(20));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Vp6):
			{
				return ((GarriTor.Codec)(21));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.X264):
			{
				return ((GarriTor.Codec)(22));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Xvid):
			{
				return ((GarriTor.Codec)(23));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.G7231):
			{
				return ((GarriTor.Codec)(48));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.Mp3):
			{
				return ((GarriTor.Codec)(49));
			}

			case (Reader.StreamTrackInfo.StreamTrackType.WavLaw):
			{
				return ((GarriTor.Codec)(50));
			}

			default:
			{
				return ((GarriTor.Codec)(0));
			}
			}
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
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
