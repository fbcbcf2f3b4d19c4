using System;
using System.Collections.Generic;

namespace GarriTor.Container.MP4
{
    /// <summary>
    /// The HEVC decoder configuration record (ISO/IEC 14496-15 hvcC): a 22-byte header, then
    /// arrays of parameter-set NAL units, each NAL prefixed by a 16-bit big-endian length.
    /// </summary>
    public class HevcDecoderConfigurationRecord
    {
        public List<NalGroup> NalGroups { get; } = new List<NalGroup>();

        /// <summary>
        /// Reads the NAL arrays that follow the header; a record cut short throws.
        /// </summary>
        public static HevcDecoderConfigurationRecord Create(byte[] data)
        {
            var record = new HevcDecoderConfigurationRecord();
            int p = 22;
            int numOfArrays = data[p++];
            for (int i = 0; i < numOfArrays; i++)
            {
                // The first byte holds completeness and the NAL type; only the NALs are kept.
                var group = new NalGroup();
                int numNalus = (data[p + 1] << 8) | data[p + 2];
                p += 3;
                for (int j = 0; j < numNalus; j++)
                {
                    int length = (data[p] << 8) | data[p + 1];
                    var nal = new byte[length];
                    Array.Copy(data, p + 2, nal, 0, length);
                    group.Nals.Add(new OffsetBuffer<byte>(nal));
                    p += 2 + length;
                }
                record.NalGroups.Add(group);
            }
            return record;
        }

        public class NalGroup
        {
            public List<OffsetBuffer<byte>> Nals { get; } = new List<OffsetBuffer<byte>>();
        }
    }
}
