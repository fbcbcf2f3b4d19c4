using System;

namespace GarriTor.Rtmp
{
	/// <summary>
	/// RtmpPublish: Publishes the audio and video as RTMP stream.
	/// </summary>
	public unsafe partial class RtmpPublish
		: global::System.IDisposable
	{
		#region (fields)
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		RtmpPublisherConfiguration publisherConfiguration;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		global::RtmpPublisher* pub;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		bool startPublishCalled;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		bool initCalled;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RtmpPublish"/> class.
		/// </summary>
		public RtmpPublish()
		{
			this.startPublishCalled = false;
			this.initCalled = false;
			global::RtmpPublisher* publisher = (global::RtmpPublisher*)NativeMethods.New(136u);
			try
			{
				this.pub = publisher != null ? NativeMethods.RtmpPublisherConstructor(publisher) : null;
			}
			catch
			{
				NativeMethods.Delete(publisher, 136u);
				throw;
			}
		}
		
		#region (private methods)
		void Cleanup()
		{
			global::RtmpPublisher* pObj = this.pub;
			if (pObj != null)
			{
				NativeMethods.RtmpPublisherDestructor(pObj);
				NativeMethods.Delete(pObj, 136u);
				this.pub = null;
			}
		}
		#endregion
		
		/// <summary>
		/// Initiates a RTMP stream publishing. 
		/// </summary>
		public void StartPublish()
		{
			if (!initCalled)
			{
				throw new RtmpException(("Init must be called before StartPublish can be called."));
			}
			this.pub->start();
			this.PublishMetaData();
			if (publisherConfiguration.VideoConfiguration != null)
			{
				this.PublishVideoParameters(publisherConfiguration.VideoConfiguration);
			}
			if (publisherConfiguration.AudioConfiguration != null)
			{
				this.PublishAudioParameters(publisherConfiguration.AudioConfiguration);
			}
			this.startPublishCalled = true;
		}
		
		/// <summary>
		/// Stops the publish.
		/// </summary>
		public void StopPublish()
		{
			this.pub->stop();
		}
		#region IDisposable (template)
		
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Cleanup();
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
