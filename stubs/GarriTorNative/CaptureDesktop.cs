// Stand-in for the native desktop capture object (InternalDesktopCapture): DesktopCapture passes it no
// settings and reads nothing back, so it only marks that it was constructed. The screen list stays real
// (GarriTor.Helpers.ScreenInformation over Screen.AllScreens).

internal struct InternalDesktopCapture
{
    public bool constructed;
}

internal static unsafe partial class NativeMethods
{
    public static InternalDesktopCapture* InternalDesktopCaptureConstructor(InternalDesktopCapture* p)
    {
        p->constructed = true;
        return p;
    }

    public static void InternalDesktopCaptureDestructor(InternalDesktopCapture* p)
    {
        p->constructed = false;
    }
}
