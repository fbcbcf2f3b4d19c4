using System;
using System.Collections.Generic;

namespace GarriTor.Devices
{
    /// <summary>
    /// A mutable description of a sound device; nothing here checks values or fills in defaults.
    /// </summary>
    public class AudioDeviceInfo
    {
        /// <summary>
        /// Name of the sound device.
        /// </summary>
        private string name;
        /// <summary>
        /// Index of the sound device.
        /// </summary>
        private UInt32 index;
        /// <summary>
        /// The number of channels supported.
        /// </summary>
        private UInt32 channels;
        /// <summary>
        /// The manufacturer of the soundcard.
        /// </summary>
        private UInt32 manufacturer_id;
        /// <summary>
        /// The Product Id for the sound card.
        /// </summary>
        private UInt32 product_id;
        /// <summary>
        /// The driver version.
        /// </summary>
        private UInt32 driver_version;
        /// <summary>
        /// Formats supported by the Soundcard.
        /// </summary>
        private WaveFormats formats;
        /// <summary>
        /// Supports are basically features (stereo, volume support, playback rate).
        /// </summary>
        private WaveDeviceCapabilities supports;

        /// <summary>
        /// Null until assigned; the class never creates the list itself.
        /// </summary>
        private List<AudioFormat> supportedFormats;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// The device's position in the enumeration, kept as reported.
        /// </summary>
        public UInt32 Index
        {
            get { return index; }
            set { index = value; }
        }
        public UInt32 Channels
        {
            get { return channels; }
            set { channels = value; }
        }
        /// <summary>
        /// Raw identifiers as reported for the device; they are not interpreted here.
        /// </summary>
        public UInt32 ManufacturerId
        {
            get { return manufacturer_id; }
            set { manufacturer_id = value; }
        }
        public UInt32 ProductId
        {
            get { return product_id; }
            set { product_id = value; }
        }
        public UInt32 DriverVersion
        {
            get { return driver_version; }
            set { driver_version = value; }
        }
        public WaveFormats Formats
        {
            get { return formats; }
            set { formats = value; }
        }
        public WaveDeviceCapabilities Supports
        {
            get { return supports; }
            set { supports = value; }
        }

        /// <summary>
        /// The setter stores the caller's list as is, so later changes by the caller show through.
        /// </summary>
        public List<AudioFormat> SupportedFormats
        {
            get { return supportedFormats; }
            set { supportedFormats = value; }
        }
    }
}
