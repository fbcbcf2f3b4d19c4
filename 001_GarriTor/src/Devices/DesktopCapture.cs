/*
 * Desktop capture device backed by a native capture object that is built in the constructor and
 * released on Dispose. Device discovery and format listing are handed to ScreenInformation.
 * SelectDevice and SelectCaptureDeviceFormat store the caller's choice in selectedDevice and
 * selectedFormat, which this class does not declare and so inherits from CaptureDevice.
 * Subscribers to OnAccessLost are called through raise_OnAccessLost with the sender passed in.
 */
using System;
using System.Collections.Generic;
using GarriTor.Helpers;

namespace GarriTor.Devices
{
	/// <summary>Represents the desktop Capture.</summary>
	public class DesktopCapture : GarriTor.Devices.CaptureDevice, global::System.IDisposable
	{
		/// <summary>
		/// Multicast backing delegate for OnAccessLost; null while there are no subscribers.
		/// </summary>
		private DesktopCapture.DesktopCaptureAccessLostDelegate accessLostHandler;

		/// <summary>Represents the desktop Capture delegate for OnAccessLost event.</summary>
		/// <param name="sender">sender object</param>
		public delegate void DesktopCaptureAccessLostDelegate(object sender);

		/// <summary>Event to notify changes in Capture Direct3D Device state.</summary>
		public event DesktopCapture.DesktopCaptureAccessLostDelegate OnAccessLost
		{
			// The add and remove accessors are synchronized on the instance, so concurrent
			// subscriptions cannot overwrite each other's Combine or Remove result.
			[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.accessLostHandler = (GarriTor.Devices.DesktopCapture.DesktopCaptureAccessLostDelegate) (global::System.Delegate.Combine(this.accessLostHandler, value));
			}
			[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.accessLostHandler = (GarriTor.Devices.DesktopCapture.DesktopCaptureAccessLostDelegate) (global::System.Delegate.Remove(this.accessLostHandler, value));
			}
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		protected void raise_OnAccessLost(object sender)
		{
			// Reading the field once into a local means a remove on another thread, between the
			// null check and the call, cannot leave a null delegate to invoke.
			GarriTor.Devices.DesktopCapture.DesktopCaptureAccessLostDelegate handler = this.accessLostHandler;

			if (handler != null)
			{
				handler(sender);
			}

			return;
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private unsafe InternalDesktopCapture * pimpl;

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool isObjectInitialized;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private bool m_isDisposed;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private global::System.DateTime previousFrameArrivalTime;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private global::System.TimeSpan previousFrameEndTime;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private int numberOfCapturedFrames;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Devices.DesktopCapture" />.</summary>
		public unsafe DesktopCapture()
		{
			this.m_isDisposed = false;
			this.numberOfCapturedFrames = 0;
			GarriTor.DelegateInvocation.Invoke();
			// The 8-byte size given to New must match the Delete calls in this constructor and in
			// ReleaseNative.
			InternalDesktopCapture* memory = (InternalDesktopCapture*)NativeMethods.New(8U);
			bool constructed = false;
			InternalDesktopCapture* capture = null;

			try
			{
				if (memory != null)
				{
					capture = NativeMethods.InternalDesktopCaptureConstructor(memory);
				}

				constructed = true;
			}
			finally
			{
				// Only a throwing InternalDesktopCaptureConstructor leaves constructed false; the
				// block is then freed and the exception continues out of the constructor.
				if (!constructed)
				{
					NativeMethods.Delete(memory, 8U);
				}
			}

			this.pimpl = capture;
			this.isObjectInitialized = false;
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
			// A null pimpl, as after a failed New, skips destruction. pimpl is not cleared here,
			// so the m_isDisposed check in ReleaseOnce is what keeps the managed Dispose path from
			// running this twice.
			if (this.pimpl != null)
			{
				NativeMethods.InternalDesktopCaptureDestructor(this.pimpl);
				NativeMethods.Delete(this.pimpl, 8U);
			}
		}

		/// <summary>Gets list of devices for capture.</summary>
		/// <returns>List of supported Devices for video Capture.</returns>
		public List<GarriTor.ScreenCaptureDeviceInformation> GetDeviceList()
		{
			return ScreenInformation.GetScreenDevices();
		}

		/// <summary>Select the capture device to use for capturing.</summary>
		/// <param name="device">
		//  <see cref="GarriTor.ScreenCaptureDeviceInformation"/> device to use in desktop capture.</param>
		/// <returns>List of supported capture device formats.</returns>
		public List<GarriTor.ScreenCaptureDeviceFormat> SelectDevice(GarriTor.ScreenCaptureDeviceInformation device)
		{
			// The device is stored before its formats are looked up, so the selection holds even
			// if the caller ignores the returned list.
			this.selectedDevice = device;

			return GarriTor.Helpers.ScreenInformation.GetScreenFormats(device);
		}

		/// <summary>Sets the desktop capture device format.</summary>
		/// <param name="format">
		//  <see cref="GarriTor.ScreenCaptureDeviceFormat" /> format to use in desktop capture.
		///          </param>
		/// <returns>True if format is valid and supported; False otherwise.</returns>
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool SelectCaptureDeviceFormat(GarriTor.ScreenCaptureDeviceFormat format)
		{
			// Any format, null included, is stored and true is returned; nothing here checks it
			// against the formats of the selected device.
			this.selectedFormat = format;

			return true;
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseOnce();
			}
			else
			{
				this.ReleaseNative();
			}
		}

		/// <summary>
		/// Sealed override of the base Dispose: it runs the full managed release and then
		/// suppresses finalization.
		/// </summary>
		public sealed override void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
