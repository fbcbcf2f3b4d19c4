using System;

namespace GarriTor.Imaging
{
	/// <summary>
	/// Kernalized Correlation Filter.
	/// Higher level utilities for object tracking. 
	/// </summary>
	public unsafe class ObjectTracker
		: global::System.IDisposable
	{
		#region (fields)
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		bool m_isDisposed;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		InternalObjectTracker* impl;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		ObjectTrackerConfiguration configuration;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectTracker"/> class.
		/// </summary>
		public ObjectTracker()
		{
			this.m_isDisposed = false;
			InternalObjectTracker* tracker = (InternalObjectTracker*)NativeMethods.New((uint)sizeof(InternalObjectTracker));
			try
			{
				if (tracker != null)
				{
					ImageProcessing.ObjectTrackingNative* native = (ImageProcessing.ObjectTrackingNative*)NativeMethods.New((uint)sizeof(ImageProcessing.ObjectTrackingNative));
					try
					{
						tracker->native = native != null ? NativeMethods.ObjectTrackingNativeConstructor(native) : null;
					}
					catch
					{
						NativeMethods.Delete(native, (uint)sizeof(ImageProcessing.ObjectTrackingNative));
						throw;
					}
				}
			}
			catch
			{
				NativeMethods.Delete(tracker, (uint)sizeof(InternalObjectTracker));
				throw;
			}
			this.impl = tracker;
		}
		
		#region (private methods)
		void DisposeImpl()
		{
			if (!m_isDisposed)
			{
				Cleanup();
				m_isDisposed = true;
			}
		}
		
		void Cleanup()
		{
			if (impl != null)
			{
				NativeMethods.InternalObjectTrackerDestructor(impl);
				NativeMethods.Delete(impl, (uint)sizeof(InternalObjectTracker));
			}
		}
		#endregion
		
		/// <summary>
		/// Initializes the specified configuration.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		/// <returns></returns>
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool Init(ObjectTrackerConfiguration configuration)
		{
			this.configuration = configuration;
			impl->native->Init((System.UInt32)configuration.FilterSize, (System.UInt32)configuration.NumScaleLevels, (System.UInt32)configuration.ScaleWindowSize, configuration.RegularizerSpace, configuration.NuSpace, configuration.RegularizerScale, configuration.NuScale, configuration.ScalePyramidAlpha);
			return true;
		}
		#region IDisposable (template)
		
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DisposeImpl();
			}
			else
			{
				Cleanup();
			}
		}
		
		/// <summary>
		/// Releases unmanaged and managed resources
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			
			// This object will be cleaned up by the Dispose method. 
			// Therefore, you should call GC.SupressFinalize to 
			// take this object off the finalization queue 
			// and prevent finalization code for this object 
			// from executing a second time.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
