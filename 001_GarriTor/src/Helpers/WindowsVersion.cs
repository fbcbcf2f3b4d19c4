using System;
using Microsoft.Win32;

namespace GarriTor.Helpers
{
    #pragma warning disable 1591

    /// <summary>
    /// Windows versions as major * 256 + minor.
    /// </summary>
    public enum WindowsVersionType
    {
        WindowsVista = 0x0600,
        Win8 = 0x0602,
    }

    /// <summary>
    /// The running Windows version, from Environment.OSVersion; every check is false off Windows.
    /// </summary>
    public static class WindowsVersion
    {
        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static bool IsGreaterOrEqual(WindowsVersionType version)
        {
            Version v = Environment.OSVersion.Version;
            return IsWindows && v.Major * 256 + v.Minor >= (int)version;
        }

        /// <summary>
        /// True on a Windows Server installation.
        /// </summary>
        public static bool IsServer
        {
            get
            {
                return IsWindows && "Server".Equals(Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "InstallationType", null));
            }
        }
    }
}
