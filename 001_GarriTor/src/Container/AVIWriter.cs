/*
 * Writes media tracks into an AVI file through a native capsule object that the constructor
 * allocates and Dispose frees. Callers queue tracks with AddTrack and then call Init(string),
 * which registers each queued track with the capsule before the file is opened. Tracks added after
 * Init only join the managed list and are not registered by this code. WriteTrack and EndTrack
 * find the native track by TrackInfo.TrackNumber and pass it a buffer or the end signal. A Stream
 * target is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarriTor.Helpers;

namespace GarriTor.Container
{
	/// <summary>Represents AVI container writer.</summary>
	public class AVIWriter : GarriTor.IWriter
	{
		/// <summary>
		/// Native capsule in a 44-byte block; null if New returned null, and again after
		/// ReleaseNative.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private unsafe Writer.AVICapsule * writer;

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool m_isDisposed;

		/// <summary>
		/// Tracks queued by AddTrack; Init(string) hands them to the native capsule in insertion
		/// order.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private global::System.Collections.Generic.List<global::GarriTor.TrackInfo> tempTrackList;

		/// <summary>
		/// Holds the result of the most recent Init(string) call.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private bool isInitialized;

		public unsafe AVIWriter()
		{
			this.m_isDisposed = false;
			// The 44-byte size passed to New must match the size given to Delete here and in
			// ReleaseNative.
			Writer.AVICapsule* memory = (Writer.AVICapsule*)NativeMethods.New(44U);
			bool constructed = false;
			Writer.AVICapsule* writer = null;

			try
			{
				if (memory != null)
				{
					writer = NativeMethods.AVICapsuleConstructor(memory);
				}

				constructed = true;
			}
			finally
			{
				// Constructed stays false only when AVICapsuleConstructor throws; the raw block is
				// then freed and the exception leaves the constructor.
				if (!constructed)
				{
					NativeMethods.Delete(memory, 44U);
				}
			}

			this.writer = writer;
			global::GarriTor.DelegateInvocation.Invoke();
			this.tempTrackList = new global::System.Collections.Generic.List<GarriTor.TrackInfo>();
			this.isInitialized = false;
		}

		private void ReleaseOnce()
		{
			// m_isDisposed makes repeated Dispose calls release the capsule only once.
			if (!(this.m_isDisposed))
			{
				this.ReleaseNative();

				this.m_isDisposed = true;
			}
		}

		private unsafe void ReleaseNative()
		{
			if (this.writer != null)
			{
				NativeMethods.AVICapsuleDestructor(this.writer);
				NativeMethods.Delete(this.writer, 44U);
			}

			// Clearing the pointer makes a later ReleaseNative skip the native calls instead of
			// destroying the same block twice.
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
			// A track number the capsule does not know gives null, and false is returned without
			// writing anything.
			Writer.AVITrackInfo* nativeTrack = NativeMethods.AVICapsuleGetTrack(this.writer, (uint)track.TrackNumber);

			if (nativeTrack == null)
			{
				return false;
			}

			// The buffer stays pinned only for the native write; Count bytes and the key-frame
			// flag are passed, and the buffer is unpinned afterwards.
			byte* data = (byte*)inputBuffer.Buffer.Pin().ToPointer();
			bool written = NativeMethods.AVICapsuleWriteTrack(this.writer, nativeTrack, data, (uint)inputBuffer.Buffer.Count, inputBuffer.IsKeyFrame);
			inputBuffer.Buffer.Unpin();

			return written;
		}

		/// <summary>Ends the specified track.</summary>
		/// <param name="track">
		//  <see cref="GarriTor.TrackInfo"/>.</param>
		public virtual unsafe void EndTrack(global::GarriTor.TrackInfo track)
		{
			Writer.AVITrackInfo* nativeTrack = NativeMethods.AVICapsuleGetTrack(this.writer, (uint)track.TrackNumber);

			if (nativeTrack != null)
			{
				NativeMethods.AVICapsuleEndTrack(this.writer, nativeTrack);
			}
		}

		/// <summary>Initializes the writer with supplied stream.</summary>
		/// <param name="inputStream">
		//  <see cref="System.IO.Stream" />.</param>
		/// <returns>True if supplied stream is initialized else False.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool Init(global::System.IO.Stream inputStream)
		{
			// Precondition.Evaluate gets a false condition and a message pointing to Init(string);
			// if that call returns, the stream is rejected with false.
			GarriTor.Helpers.Precondition.Evaluate(false, "Writing to Stream object is not supported. Please use Init(string).");

			return false;
		}

		/// <summary>Initializes the writer with supplied file name, creating the file with the added tracks.</summary>
		/// <param name="fileName">The AVI file name.</param>
		/// <returns>True if the file is created else False.</returns>
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool Init(string fileName)
		{
			// Queued tracks must reach the capsule before AVICapsuleInit creates the file, so this
			// loop runs first.
			foreach (global::GarriTor.TrackInfo track in this.tempTrackList)
			{
				NativeMethods.AVICapsuleAddTrack(this.writer, track);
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
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseOnce();
			}
			else
			{
				// The finalizer path releases the capsule directly and does not touch
				// m_isDisposed.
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
