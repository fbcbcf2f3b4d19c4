using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GarriTor.Helpers
{
	/// <summary>
	/// Lists the screens (Screen.AllScreens) as capture devices.
	/// </summary>
	public static class ScreenInformation
	{
		public static List<ScreenCaptureDeviceInformation> GetScreenDevices()
		{
			return Screen.AllScreens.Select(s => new ScreenCaptureDeviceInformation { Name = s.DeviceName }).ToList();
		}

		/// <summary>
		/// A screen captures at its own size and depth; an unknown device has no formats.
		/// </summary>
		public static List<ScreenCaptureDeviceFormat> GetScreenFormats(ScreenCaptureDeviceInformation device)
		{
			return Screen.AllScreens.Where(s => s.DeviceName == device.Name)
				.Select(s => new ScreenCaptureDeviceFormat { Width = s.Bounds.Width, Height = s.Bounds.Height, BitsPerPixel = s.BitsPerPixel }).ToList();
		}
	}
}
