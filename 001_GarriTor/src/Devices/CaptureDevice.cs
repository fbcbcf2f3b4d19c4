namespace GarriTor.Devices
{
	/// <summary>
	/// Base of the capture devices: it keeps the device and format last selected.
	/// </summary>
	public abstract class CaptureDevice
	{
		protected GarriTor.ScreenCaptureDeviceInformation selectedDevice;
		protected GarriTor.ScreenCaptureDeviceFormat selectedFormat;

		public virtual void Dispose()
		{
		}
	}
}
