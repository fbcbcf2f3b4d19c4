using System.IO;

namespace GarriTor.Container
{
    /// <summary>
    /// Writes Matroska (EBML) data to a stream; here the codec private data of the Vorbis encoder.
    /// </summary>
    internal class EbmlWriter
    {
        private EbmlWriter(Stream stream)
        {
            BaseStream = stream;
        }

        public static EbmlWriter CreateMemoryWriter()
        {
            return new EbmlWriter(new MemoryStream());
        }

        public Stream BaseStream { get; private set; }

        public void WriteByte(byte value)
        {
            BaseStream.WriteByte(value);
        }

        public void WriteBytes(byte[] data)
        {
            BaseStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Xiph lacing: a 0xFF byte for each whole 255, then the rest (0 to 254) in one byte.
        /// </summary>
        public void WriteXiphInt(int value)
        {
            for (; value >= 255; value -= 255)
                BaseStream.WriteByte(0xFF);

            BaseStream.WriteByte((byte)value);
        }
    }
}
