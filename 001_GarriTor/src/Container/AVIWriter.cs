using System;
using System.Collections.Generic;
using System.IO;
using GarriTor.Helpers;

namespace GarriTor.Container
{
	/// <summary>Represents AVI container writer.</summary>
	public class AVIWriter : GarriTor.IWriter
	{
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private unsafe Writer.AVICapsule * writer;

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool m_isDisposed;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private global::System.Collections.Generic.List<global::GarriTor.TrackInfo> tempTrackList;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private bool isInitialized;

		public unsafe AVIWriter()
		{
			this.m_isDisposed = false;
			// The native writer is a 44-byte block constructed in place and later freed with the
			// same size.
			Writer.AVICapsule* local2 = ((Writer.AVICapsule*)(NativeMethods.New(44U)));
			bool local3 = false;
			Writer.AVICapsule* local1 = null;

			try
			{
				if (local2 != null)
				{
					local1 = NativeMethods.AVICapsuleConstructor(local2);
				}

				local3 = true;
			}
			finally
			{
				if (!local3)
				{
					NativeMethods.Delete(((void *)((Writer.AVICapsule*)(local2))), 44U);
				}
			}

			this.writer = local1;
			global::GarriTor.DelegateInvocation.Invoke();
			this.tempTrackList = new global::System.Collections.Generic.List<GarriTor.TrackInfo>();
			this.isInitialized = false;
		}

		private void ReleaseOnce()
		{
			if (!(this.m_isDisposed))
			{
				this.ReleaseNative();

				this.m_isDisposed = true;
			}
		}

		private unsafe void ReleaseNative()
		{
			Writer.AVICapsule* local1 = this.writer;

			if (local1 != null)
			{
				NativeMethods.AVICapsuleDestructor(local1);
				NativeMethods.Delete(((void *)((Writer.AVICapsule*)(local1))), 44U);
			}

			this.writer = null;
		}

		/// <summary>Writes supplied
		//  <see cref="GarriTor.MediaBuffer{T}"/> to specified
		//  <see cref="GarriTor.TrackInfo"/>.</summary>
		/// <param name="track">
		//  <see cref="GarriTor.TrackInfo"/>.</param>
		/// <param name="inputBuffer">
		//  <see cref="GarriTor.MediaBuffer{T}"/>.</param>
		/// <returns>True if supplied data is written to track.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool WriteTrack(global::GarriTor.TrackInfo track, global::GarriTor.MediaBuffer<byte> inputBuffer)
		{
			Writer.AVICapsule* local1 = this.writer;
			uint local2 = (uint)track.TrackNumber;
			// A track number with no native track makes the write return false without pinning the
			// buffer.
			Writer.AVITrackInfo* local3 = NativeMethods.AVICapsuleGetTrack(local1, local2);

			if ((local3) == (null))
			{
				return false;
			}

			// The buffer is pinned only for the native write; its Count bytes and key-frame flag
			// are passed along.
			System.IntPtr local4 = inputBuffer.Buffer.Pin();
			byte* local5 = ((byte*)(local4.ToPointer()));
			Writer.AVICapsule* local7 = this.writer;
			bool local8 = inputBuffer.IsKeyFrame;
			uint local9 = (uint)inputBuffer.Buffer.Count;
			bool local6 = NativeMethods.AVICapsuleWriteTrack(local7, local3, local5, local9, local8);
			inputBuffer.Buffer.Unpin();

			return local6;
		}

		/// <summary>Ends the specified track.</summary>
		/// <param name="track">
		//  <see cref="GarriTor.TrackInfo"/>.</param>
		public virtual unsafe void EndTrack(global::GarriTor.TrackInfo track)
		{
			Writer.AVICapsule* local1 = this.writer;
			uint local2 = (uint)track.TrackNumber;
			Writer.AVITrackInfo* local3 = NativeMethods.AVICapsuleGetTrack(local1, local2);

			// Ending a track that the native writer does not know about does nothing.
			if ((local3) != (null))
			{
				NativeMethods.AVICapsuleEndTrack(this.writer, local3);
			}
		}

		/// <summary>Initializes the writer with supplied stream.</summary>
		/// <param name="inputStream">
		//  <see cref="System.IO.Stream" />.</param>
		/// <returns>True if supplied stream is initialized else False.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool Init(global::System.IO.Stream inputStream)
		{
			// The precondition always fails here, so stream output is rejected.
			GarriTor.Helpers.Precondition.Evaluate(false, "Writing to Stream object is not supported. Please use Init(string).");

			return false;
		}

		/// <summary>Initializes the writer with supplied file name, creating the file with the added tracks.</summary>
		/// <param name="fileName">The AVI file name.</param>
		/// <returns>True if the file is created else False.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool Init(string fileName)
		{
			foreach (global::GarriTor.TrackInfo local1 in this.tempTrackList)
			{
				NativeMethods.AVICapsuleAddTrack(this.writer, local1);
			}

			this.isInitialized = NativeMethods.AVICapsuleInit(this.writer, fileName);

			return this.isInitialized;
		}

		/// <summary>Adds a track to be written; tracks are added before Init.</summary>
		/// <param name="track">
		//  <see cref="GarriTor.TrackInfo"/>.</param>
		public virtual void AddTrack(global::GarriTor.TrackInfo track)
		{
			this.tempTrackList.Add(track);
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
