/*
 * Translates a native codec status into the managed CodecOperationStatus, so code above the native
 * layer sees one enum. Most values map to the member of the same name, but CORRUPTED_FRAME becomes
 * CORRUPTED_DATA and OUTPUT_TOO_SMALL becomes OUTPUT_LENGTH_TOO_SMALL.
 */
using System.Text;
using Video.Common;

namespace GarriTor.Encoder
{
        /// <summary>
        /// Static helper only; it holds no state, so every encoder gets the same mapping.
        /// </summary>
        internal class APVideoEncoderBaseHelper
        {
            public static CodecOperationStatus ConvertStatusToManaged(NativeCodecOperationStatusType initStatus)
            {
                switch (initStatus)
                {
                    case NativeCodecOperationStatusType.OK:
                        return CodecOperationStatus.OK;
                    case NativeCodecOperationStatusType.CORRUPTED_FRAME:
                        return CodecOperationStatus.CORRUPTED_DATA;
                    case NativeCodecOperationStatusType.DROP_FRAME:
                        return CodecOperationStatus.DROP_FRAME;
                    case NativeCodecOperationStatusType.INVALID_INPUT:
                        return CodecOperationStatus.INVALID_INPUT;
                    case NativeCodecOperationStatusType.INIT_ERROR:
                        return CodecOperationStatus.INIT_ERROR;
                    case NativeCodecOperationStatusType.EXCEPTION_CAPTURED:
                        return CodecOperationStatus.EXCEPTION_CAPTURED;
                    case NativeCodecOperationStatusType.EXCEPTION_UNKNOWN:
                        return CodecOperationStatus.EXCEPTION_UNKNOWN;
                    case NativeCodecOperationStatusType.OUTPUT_TOO_SMALL:
                        return CodecOperationStatus.OUTPUT_LENGTH_TOO_SMALL;
                    case NativeCodecOperationStatusType.NO_CFG_INFO_AVAILBALE:
                        return CodecOperationStatus.NO_CFG_INFO_AVAILBALE;
                    case NativeCodecOperationStatusType.NO_IMPLEMENTATION:
                        return CodecOperationStatus.NO_IMPLEMENTATION;
                    // Any native value not listed above also comes back as NO_CFG_INFO_AVAILBALE,
                    // so a caller cannot tell an unmapped status from a genuine
                    // missing-configuration report.
                    default:
                        return CodecOperationStatus.NO_CFG_INFO_AVAILBALE;
                }
            }
        }
}
