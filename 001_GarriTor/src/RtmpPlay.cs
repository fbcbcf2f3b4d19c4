using System;

class RtmpPlayEventArgs
	: global::System.EventArgs
{
	public GarriTor.MediaBuffer<global::System.Byte> Samples;
	public RtmpPlayEventArgs()
	{
	}
}
class RtmpPlay
{
	EventHandler<RtmpPlayEventArgs> samplesAvailableHandlers;
	
	/// <summary>
	/// Tracks every add and remove call through Interlocked, separately from the delegate list in
	/// samplesAvailableHandlers.
	/// </summary>
	long eventHandlerSubscriberCount;
	
	/// <summary>
	/// Occurs when samples available.
	/// </summary>
	public event EventHandler<RtmpPlayEventArgs> OnSamplesAvailable
	{
		add
		{
			this.samplesAvailableHandlers = (EventHandler<RtmpPlayEventArgs>)global::System.Delegate.Combine(this.samplesAvailableHandlers, value);
			global::System.Threading.Interlocked.Increment(ref eventHandlerSubscriberCount);
		}
		remove
		{
			this.samplesAvailableHandlers = (EventHandler<RtmpPlayEventArgs>)global::System.Delegate.Remove(this.samplesAvailableHandlers, value);
			global::System.Threading.Interlocked.Decrement(ref eventHandlerSubscriberCount);
		}
	}
	void raise_OnSamplesAvailable(object sender, RtmpPlayEventArgs e)
	{
		// Copying the delegate to a local first means a handler removed after the null check
		// cannot leave a null delegate to invoke.
		EventHandler<RtmpPlayEventArgs> handlers = this.samplesAvailableHandlers;
		if (handlers != null)
		handlers(sender, e);
	}
	
	public RtmpPlay()
	{
	}
}
