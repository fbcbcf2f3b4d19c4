using System;

namespace GarriTor
{
    #pragma warning disable 1591

    public enum PictureFormat
    {
        GrayScale,
        Rgb24,
        Argb,
    }

    /// <summary>
    /// A picture of Width by Height pixels, Stride bytes a row.
    /// </summary>
    public class PictureMediaBuffer : MediaBuffer<byte>
    {
        public PictureMediaBuffer(int sizeBytes)
            : base(sizeBytes)
        {
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public int Stride { get; set; }

        public PictureFormat Format { get; set; }

        /// <summary>
        /// A new picture of the template's size, layout and times; the data is not copied.
        /// </summary>
        public static PictureMediaBuffer CreateFromTemplate(PictureMediaBuffer template)
        {
            var result = new PictureMediaBuffer(template.Buffer.Count)
            {
                Width = template.Width,
                Height = template.Height,
                Stride = template.Stride,
                Format = template.Format,
            };
            result.CopyMetaDataFrom(template);
            return result;
        }

        /// <summary>
        /// A new picture of the kind T, sized for width by height pixels: 4 bytes a pixel for
        /// Rgb32, 3 for the others.
        /// </summary>
        public static T CreateFromTemplate<T>(int width, int height) where T : PictureMediaBuffer
        {
            int sizeBytes = typeof(T) == typeof(Rgb32PictureMediaBuffer) ? width * height * 4 : width * height * 3;

            var result = (T)Activator.CreateInstance(typeof(T), sizeBytes);
            result.Width = width;
            result.Height = height;
            return result;
        }
    }

    public class Rgb24PictureMediaBuffer : PictureMediaBuffer
    {
        public Rgb24PictureMediaBuffer(int sizeBytes)
            : base(sizeBytes)
        {
            Format = PictureFormat.Rgb24;
        }
    }

    public class Rgb32PictureMediaBuffer : PictureMediaBuffer
    {
        public Rgb32PictureMediaBuffer(int sizeBytes)
            : base(sizeBytes)
        {
            Format = PictureFormat.Argb;
        }
    }

    /// <summary>
    /// A luma plane followed by interleaved chroma at half resolution.
    /// </summary>
    public class Nv12PictureMediaBuffer : PictureMediaBuffer
    {
        public Nv12PictureMediaBuffer(int sizeBytes)
            : base(sizeBytes)
        {
        }
    }
}
