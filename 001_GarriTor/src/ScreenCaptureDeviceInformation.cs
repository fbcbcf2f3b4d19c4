namespace GarriTor
{
	/// <summary>
	/// A screen that can be captured, named as the system names it.
	/// </summary>
	public class ScreenCaptureDeviceInformation
	{
		public string Name { get; set; }
	}

	/// <summary>
	/// A capture format of a screen: its size in pixels and its colour depth.
	/// </summary>
	public class ScreenCaptureDeviceFormat
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public int BitsPerPixel { get; set; }
	}
}
