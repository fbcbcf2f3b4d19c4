// Real replacement for the IPP half of ImageTools: ippStaticInit and the three Intel IPP colour conversions
// ImageTools calls, on 8-bit interleaved pictures walked row by row with each buffer's Stride.
namespace GarriTor.Imaging
{
    public static partial class ImageTools
    {
        /// <summary>
        /// IPP picks its processor-specific code here; these loops have a single path, so there is nothing to pick.
        /// </summary>
        static void ippStaticInit()
        {
        }

        /// <summary>
        /// As ippiRGBToGray_8u_C3C1R: Y = 0.299 R + 0.587 G + 0.114 B, R being the first byte of each pixel.
        /// The output (same width and height) becomes a gray picture with one byte per pixel.
        /// </summary>
        static void Rgb24ToGray(PictureMediaBuffer input, PictureMediaBuffer output)
        {
            output.Format = PictureFormat.GrayScale;
            output.Stride = output.Width;
            byte[] src = input.Buffer.Array, dst = output.Buffer.Array;
            for (int y = 0; y < input.Height; y++)
            {
                int s = input.Buffer.Offset + y * input.Stride, d = output.Buffer.Offset + y * output.Stride;
                for (int x = 0; x < input.Width; x++, s += 3)
                    dst[d + x] = (byte)(0.299f * src[s] + 0.587f * src[s + 1] + 0.114f * src[s + 2] + 0.5f);
            }
        }

        /// <summary>
        /// As ippiCopy_8u_AC4C3R: the first three bytes of each 4-byte pixel are kept, the fourth (alpha) dropped.
        /// </summary>
        static void Rgb32ToRgb24(PictureMediaBuffer input, PictureMediaBuffer output)
        {
            CopyChannels(input, 4, output, 3, 0);
        }

        /// <summary>
        /// As ippiCopy_8u_C3AC4R, with the fourth byte (alpha) of each output pixel set opaque (255).
        /// </summary>
        static void Rgb24ToRgb32(PictureMediaBuffer input, PictureMediaBuffer output)
        {
            CopyChannels(input, 3, output, 4, 255);
        }

        static void CopyChannels(PictureMediaBuffer input, int inputPixelSize, PictureMediaBuffer output, int outputPixelSize, byte alpha)
        {
            byte[] src = input.Buffer.Array, dst = output.Buffer.Array;
            for (int y = 0; y < input.Height; y++)
            {
                int s = input.Buffer.Offset + y * input.Stride, d = output.Buffer.Offset + y * output.Stride;
                for (int x = 0; x < input.Width; x++, s += inputPixelSize, d += outputPixelSize)
                {
                    dst[d] = src[s];
                    dst[d + 1] = src[s + 1];
                    dst[d + 2] = src[s + 2];
                    if (outputPixelSize == 4)
                        dst[d + 3] = alpha;
                }
            }
        }
    }
}
