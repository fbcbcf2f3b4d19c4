/*
 * Extension methods that convert pictures between media buffers and System.Drawing bitmaps, and
 * blend grayscale images. Bitmap conversions lock the bitmap, copy its pixels with Marshal.Copy
 * into or out of a managed array, and unlock it. When the bitmap's pixel format differs from the
 * one requested, the pixels are first copied into a temporary buffer in the bitmap's own format
 * and then converted by Rgb32ToRgb24 or Rgb24ToRgb32. The static constructor runs native
 * initialization before any of these methods.
 */
using System;
using GarriTor.Helpers;

namespace GarriTor.Imaging
{
    public static partial class ImageTools
    {
        /// <summary>
        /// Runs once, before the first member of the class is used, so every method can rely on
        /// ippStaticInit having completed.
        /// </summary>
        static ImageTools()
        {
            ippStaticInit();

            DelegateInvocation.Invoke();
        }

        public static unsafe PictureMediaBuffer Rgb24ToGray(this PictureMediaBuffer inputBuffer)
        {
            // The output is shaped like the input by template, and the overload fills it.
            var outputBuffer = PictureMediaBuffer.CreateFromTemplate(inputBuffer);

            Rgb24ToGray(inputBuffer, outputBuffer);

            return outputBuffer;
        }
        /// <summary>
        /// Blends BufferX1 into BufferX2 in place: each byte of BufferX2 becomes alpha times the
        /// BufferX1 byte plus (1 - alpha) times its own value. Both buffers must be grayscale and
        /// hold at least width * height bytes, with width and height taken from BufferX1.
        /// </summary>
        public static unsafe void GrayWeightedSum(this PictureMediaBuffer BufferX1, PictureMediaBuffer BufferX2, float alpha)
        {
            Precondition.Evaluate(BufferX1.Format == PictureFormat.GrayScale, "Input buffer format incorrect.");
            Precondition.Evaluate(BufferX2.Format == PictureFormat.GrayScale, "Input buffer format incorrect.");

            var width = BufferX1.Width;
            var height = BufferX1.Height;
            var pixels = height * width;
            var stride = BufferX1.Stride;

            if (BufferX1.Buffer.Count < pixels) throw new Exception("Buffer1 is not big enough.");
            if (BufferX2.Buffer.Count < pixels) throw new Exception("Buffer2 is not big enough.");

            var x1 = (byte*)BufferX1.Buffer.Pin().ToPointer();
            var x2 = (byte*)BufferX2.Buffer.Pin().ToPointer();

            // Example with alpha 0.25: x1 = 200 and x2 = 100 give 200 * 0.25 + 100 * 0.75 = 125,
            // which is truncated to int and kept to the low byte.
            var Y = 1 - alpha;

            var ls2 = x2;
            // Rows advance by width bytes, and p1 is placed at the same offset from x1 as p2 is
            // from x2, so both buffers are walked in step.
            for (int i = 0; i < height; i++, ls2 += width)
            {
                var p2 = ls2;
                var p1 = x1 + (ls2 - x2);
                for (int j = 0; j < width; j++, p1++, p2++)
                {
                    *p2 = (byte)((int)(*p1 * alpha + (*p2) * Y) & 0xFF);
                }
            }

            // Both buffers were pinned above so their pointers stay fixed during the loop;
            // unpinning releases them.
            BufferX1.Buffer.Unpin();
            BufferX2.Buffer.Unpin();
        }

        public static unsafe System.Drawing.Bitmap Rgb24ToBitmap(this PictureMediaBuffer inputBuffer)
        {
            return Rgb24ToBitmap(inputBuffer, inputBuffer.Width, inputBuffer.Height);
        }
        /// <summary>
        /// Returns null for a null input; otherwise it copies input.Buffer.Count bytes, starting at
        /// the buffer's offset, in one block to the bitmap's first pixel. The input must therefore
        /// already be laid out like the locked bitmap rows and must not exceed their size.
        /// </summary>
        public static unsafe System.Drawing.Bitmap Rgb24ToBitmap(MediaBuffer<byte> input, int width, int height)
        {
            if (input == null) return null;
            var bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            var bmpBoundaries = new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height);

            var pixelFormat = bmp.PixelFormat;
            var bmpData = bmp.LockBits(bmpBoundaries, System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
            var ptrFirstPixel = bmpData.Scan0;

            var length = input.Buffer.Count;
            var offset = input.Buffer.Offset;
            System.Runtime.InteropServices.Marshal.Copy(input.Buffer.Array, offset, ptrFirstPixel, length);

            bmp.UnlockBits(bmpData);
            return bmp;
        }


        public static unsafe System.Drawing.Bitmap ArgbToBitmap(this PictureMediaBuffer inputBuffer)
        {
            return ArgbToBitmap(inputBuffer, inputBuffer.Width, inputBuffer.Height);
        }
        /// <summary>
        /// Uses the same single-block copy as Rgb24ToBitmap but into a 32-bit ARGB bitmap, whose
        /// rows are width * 4 bytes.
        /// </summary>
        public static unsafe System.Drawing.Bitmap ArgbToBitmap(MediaBuffer<byte> input, int width, int height)
        {
            if (input == null) return null;
            var bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var bmpBoundaries = new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height);

            var pixelFormat = bmp.PixelFormat;
            var bmpData = bmp.LockBits(bmpBoundaries, System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
            var ptrFirstPixel = bmpData.Scan0;

            var length = input.Buffer.Count;
            var offset = input.Buffer.Offset;
            System.Runtime.InteropServices.Marshal.Copy(input.Buffer.Array, offset, ptrFirstPixel, length);

            bmp.UnlockBits(bmpData);
            return bmp;
        }

        /// <summary>
        /// Accepts only 24-bit RGB or 32-bit ARGB bitmaps. A 24-bit bitmap is copied straight into
        /// an Rgb24 buffer, while a 32-bit bitmap is copied into an ARGB buffer and then converted.
        /// </summary>
        public static unsafe PictureMediaBuffer BitmapToRgb24(this System.Drawing.Bitmap inputBuffer)
        {
            PictureMediaBuffer outputBuffer, tempRgb32, tempRgbInterleaved;
            System.Drawing.Imaging.BitmapData bmpData;

            Precondition.Evaluate(
              inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb || inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb,
              "BitmapToRgb24 bitmap pixel format must be 24-bit");

            if (inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                var height = inputBuffer.Height;


                outputBuffer = PictureMediaBuffer.CreateFromTemplate<Rgb24PictureMediaBuffer>(inputBuffer.Width, height);

                outputBuffer.Width = inputBuffer.Width;
                outputBuffer.Height = inputBuffer.Height;
                // Stride is set to width * 3: the output rows are tightly packed.
                outputBuffer.Stride = inputBuffer.Width * 3;
                outputBuffer.Format = PictureFormat.Rgb24;

                {
                    var h = inputBuffer.Height;
                    var w = inputBuffer.Width;
                    var boundaries = new System.Drawing.Rectangle(0, 0, w, h);
                    var pixelFormat = inputBuffer.PixelFormat;
                    bmpData = inputBuffer.LockBits(boundaries, System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
                    var ptrFirstPixel = bmpData.Scan0;

                    // Copies the bitmap row by row, as its rows are padded to bmpData.Stride bytes
                    // while the output rows are width * 3.
                    var length = outputBuffer.Stride;
                    var array = outputBuffer.Buffer.Array;
                    // Example: for width 5 the output rows are 15 bytes, while GDI+ pads each
                    // bitmap row to a multiple of 4 (16 bytes), so row y is read at y * 16 and
                    // written at y * 15.
                    for (var y = 0; y < h; y++)
                        System.Runtime.InteropServices.Marshal.Copy(ptrFirstPixel + y * bmpData.Stride, array, y * length, length);
                }

                inputBuffer.UnlockBits(bmpData);

                return outputBuffer;
            }

            if (inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                // A 32-bit row is width * 4 bytes, already a multiple of 4, so the locked data has
                // no padding and one block copy of width * height * 4 bytes fills the buffer.
                tempRgb32 = new Rgb32PictureMediaBuffer(inputBuffer.Width * inputBuffer.Height * 4);
                {
                    tempRgb32.Width = inputBuffer.Width;
                    tempRgb32.Height = inputBuffer.Height;
                    tempRgb32.Stride = inputBuffer.Width * 4;
                    tempRgb32.Format = PictureFormat.Argb;


                    {
                        var height = inputBuffer.Height;
                        var width = inputBuffer.Width;
                        var boundaries = new System.Drawing.Rectangle(0, 0, width, height);
                        var pixelFormat = inputBuffer.PixelFormat;
                        bmpData = inputBuffer.LockBits(boundaries, System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
                        var ptrFirstPixel = bmpData.Scan0;

                        var length = tempRgb32.Buffer.Count;
                        var array = tempRgb32.Buffer.Array;
                        System.Runtime.InteropServices.Marshal.Copy(ptrFirstPixel, array, 0, length);
                        // The bitmap is unlocked before conversion, because only the managed copy
                        // is read from here on.
                        inputBuffer.UnlockBits(bmpData);
                    }

                    tempRgbInterleaved = new Rgb24PictureMediaBuffer(inputBuffer.Width * inputBuffer.Height * 3);
                    {
                        tempRgbInterleaved.Width = inputBuffer.Width;
                        tempRgbInterleaved.Height = inputBuffer.Height;
                        tempRgbInterleaved.Stride = inputBuffer.Width * 3;
                        tempRgbInterleaved.Format = PictureFormat.Rgb24;

                        // Convert RGB-32 interleaved buffer to RGB-24 interleaved buffer.
                        Rgb32ToRgb24(tempRgb32, tempRgbInterleaved);
                        return tempRgbInterleaved;
                    }
                }
            }

            // Pixel formats other than the two handled above return null.
            return null;
        }

        /// <summary>
        /// Mirrors BitmapToRgb24: a 32-bit ARGB bitmap is copied in one block, while a 24-bit
        /// bitmap is read row by row into a temporary buffer and then widened to 4 bytes per pixel.
        /// </summary>
        public static unsafe PictureMediaBuffer BitmapToRgb32(this System.Drawing.Bitmap inputBuffer)
        {
            PictureMediaBuffer tempRgb24, outputBuffer, tempRgbInterleaved;
            System.Drawing.Imaging.BitmapData bmpData;


            Precondition.Evaluate(
                inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb || inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb,
                "Bitmap must contain either RGB24 or RGB32 pixel format.");

            if (inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                var height = inputBuffer.Height;


                outputBuffer = PictureMediaBuffer.CreateFromTemplate<Rgb32PictureMediaBuffer>(inputBuffer.Width, height);

                outputBuffer.Width = inputBuffer.Width;
                outputBuffer.Height = inputBuffer.Height;
                outputBuffer.Stride = inputBuffer.Width * 4;
                outputBuffer.Format = PictureFormat.Argb;


                {
                    var h = inputBuffer.Height;
                    var w = inputBuffer.Width;
                    var boundaries = new System.Drawing.Rectangle(0, 0, w, h);
                    var pixelFormat = inputBuffer.PixelFormat;
                    bmpData = inputBuffer.LockBits(boundaries, System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
                    var ptrFirstPixel = bmpData.Scan0;

                    // Copies outputBuffer.Buffer.Count bytes from the bitmap's first pixel in one
                    // block, relying on 32-bit rows having no padding.
                    var length = outputBuffer.Buffer.Count;
                    var array = outputBuffer.Buffer.Array;
                    System.Runtime.InteropServices.Marshal.Copy(ptrFirstPixel, array, 0, length);
                }

                inputBuffer.UnlockBits(bmpData);

                return outputBuffer;
            }

            if (inputBuffer.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                // The temporary buffer holds width * height * 3 bytes with a stride of width * 3,
                // matching the packed rows written below.
                tempRgb24 = new Rgb32PictureMediaBuffer(inputBuffer.Width * inputBuffer.Height * 3);
                {
                    tempRgb24.Width = inputBuffer.Width;
                    tempRgb24.Height = inputBuffer.Height;
                    tempRgb24.Stride = inputBuffer.Width * 3;
                    tempRgb24.Format = PictureFormat.Rgb24;


                    {
                        var height = inputBuffer.Height;
                        var width = inputBuffer.Width;
                        var boundaries = new System.Drawing.Rectangle(0, 0, width, height);
                        var pixelFormat = inputBuffer.PixelFormat;
                        bmpData = inputBuffer.LockBits(boundaries, System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
                        var ptrFirstPixel = bmpData.Scan0;

                        // Row by row, as the bitmap's rows are padded to bmpData.Stride bytes.
                        var length = tempRgb24.Stride;
                        var array = tempRgb24.Buffer.Array;
                        for (var y = 0; y < height; y++)
                            System.Runtime.InteropServices.Marshal.Copy(ptrFirstPixel + y * bmpData.Stride, array, y * length, length);
                        inputBuffer.UnlockBits(bmpData);
                    }

                    tempRgbInterleaved = new Rgb32PictureMediaBuffer(inputBuffer.Width * inputBuffer.Height * 4);
                    {
                        tempRgbInterleaved.Width = inputBuffer.Width;
                        tempRgbInterleaved.Height = inputBuffer.Height;
                        tempRgbInterleaved.Stride = inputBuffer.Width * 4;
                        tempRgbInterleaved.Format = PictureFormat.Argb;

                        // Convert RGB-24 interleaved buffer to RGB-32 interleaved buffer.
                        Rgb24ToRgb32(tempRgb24, tempRgbInterleaved);
                        return tempRgbInterleaved;
                    }
                }
            }

            // Pixel formats other than the two handled above return null.
            return null;
        }

        public static Nv12PictureMediaBuffer Rgb24ToNv12(this Rgb24PictureMediaBuffer inputBuffer)
        {
            throw new Exception("Not yet implemented");
        }

        public static Rgb24PictureMediaBuffer Nv12ToRgb24(this Nv12PictureMediaBuffer inputBuffer)
        {
            throw new Exception("Not yet implemented");
        }
    }
}
