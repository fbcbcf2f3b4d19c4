using System.Collections.Generic;
using GarriTor.Devices;

namespace GarriTor.Wave
{
    public partial class WaveInput
    {
        /// <summary>
        /// The wave mapper (index uint.MaxValue) first, then each capture device by its index.
        /// </summary>
        public List<AudioDeviceInfo> Devices
        {
            get
            {
                List<AudioDeviceInfo> devices = new List<AudioDeviceInfo> { Audio.WaveIn.GetDeviceCaps(uint.MaxValue) };
                for (uint index = 0; index < Audio.WaveIn.GetNumDevs(); ++index)
                    devices.Add(Audio.WaveIn.GetDeviceCaps(index));
                return devices;
            }
        }
    }
}
