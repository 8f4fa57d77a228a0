/*
 * Turns a Godot Image into a width-by-height grid of heights or a boolean mask, using one color
 * channel or a combination of RGB. For byte formats it reads the raw GetData buffer, using a
 * per-format channel count as the pixel stride, and scales each byte into 0..1. Float and half
 * formats go through GetPixel instead. All result arrays are indexed [x, y]. The mask path
 * compares raw bytes against a threshold scaled to 0..255, while float images compare floats
 * directly.
 */
using Godot;
using System;

namespace GodotUtils
{
    public static class HeightDataExtractor
    {
        /// <summary>
        /// Chooses what each pixel contributes. When a byte image has fewer channels than
        /// requested, a missing Green or Blue reads as 0 and a missing Alpha as fully opaque.
        /// </summary>
        public enum Channel
        {
            Red,
            Green,
            Blue,
            Alpha,
            Brightness,    // (R+G+B)/3
            MaxRGB,        // max(R,G,B)
            MinRGB         // min(R,G,B)
        }
        public static float[,] ExtractHeightData(Image image, Channel channel = Channel.Red)
        {
            // A null image throws ArgumentNullException before anything is read.
            ArgumentNullException.ThrowIfNull(image);

            int width = image.GetWidth();
            int height = image.GetHeight();
            // The array is indexed [x, y], so the first dimension is the column.
            float[,] heightData = new float[width, height];

            byte[] data = image.GetData();
            Image.Format format = image.GetFormat();
            // Formats not listed fall back to 4 channels, so compressed formats would be read with
            // the wrong stride.
            int channelCount = GetChannelCount(format);

            // Для форматов с плавающей точкой (F32, F16)
            if (IsFloatFormat(format))
            {
                // Float formats go through GetPixel because their bytes are 4- or 2-byte floats,
                // not one byte per channel.
                return ExtractHeightDataFromFloatData(image, width, height, channel);
            }

            // Для целочисленных форматов (L8, RGB8, RGBA8)
            const float inv255 = 1.0f / 255.0f;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Byte offset of the pixel's first channel. For an Rgb8 image 10 pixels wide,
                    // pixel (2, 1) starts at (1 * 10 + 2) * 3 = 36, so bytes 36 to 38 hold R, G
                    // and B.
                    int idx = (y * width + x) * channelCount;
                    // Each byte is divided by 255, so results lie in 0..1; for example a byte of
                    // 128 gives about 0.502.
                    float value = GetChannelValue(data, idx, channelCount, channel, inv255);
                    heightData[x, y] = value;
                }
            }

            return heightData;
        }

        /// <summary>
        /// Bytes per pixel for the listed formats. The float entries never drive byte indexing,
        /// because both public methods send float formats to GetPixel before using the stride.
        /// </summary>
        private static int GetChannelCount(Image.Format format)
        {
            return format switch
            {
                Image.Format.L8 => 1,
                Image.Format.La8 => 2,
                Image.Format.R8 => 1,
                Image.Format.Rg8 => 2,
                Image.Format.Rgb8 => 3,
                Image.Format.Rgba8 => 4,
                Image.Format.Rf => 1,
                Image.Format.Rgf => 2,
                Image.Format.Rgbf => 3,
                Image.Format.Rgbaf => 4,
                _ => 4
            };
        }

        /// <summary>
        /// Covers the 32-bit float formats (f suffix) and the 16-bit half formats (h suffix).
        /// </summary>
        private static bool IsFloatFormat(Image.Format format)
        {
            return format == Image.Format.Rf ||
                   format == Image.Format.Rgf ||
                   format == Image.Format.Rgbf ||
                   format == Image.Format.Rgbaf ||
                   format == Image.Format.Rh ||
                   format == Image.Format.Rgh ||
                   format == Image.Format.Rgbh ||
                   format == Image.Format.Rgbah;
        }

        private static float GetChannelValue(byte[] data, int pixelIndex, int channelCount, Channel channel, float inv255)
        {
            // Single-channel formats return their only byte whatever channel was asked for, so an
            // L8 image read with Alpha yields the luminance, not 1.
            if (channelCount == 1)
            {
                return data[pixelIndex] * inv255;
            }

            // For two-channel formats such as La8 or Rg8, Green reads the second byte, and
            // Brightness, MaxRGB and MinRGB fall back to the first byte. For example, Brightness
            // of (255, 0, 0) is about 0.333.
            return channel switch
            {
                Channel.Red => data[pixelIndex] * inv255,
                Channel.Green => channelCount >= 2 ? data[pixelIndex + 1] * inv255 : 0f,
                Channel.Blue => channelCount >= 3 ? data[pixelIndex + 2] * inv255 : 0f,
                Channel.Alpha => channelCount >= 4 ? data[pixelIndex + 3] * inv255 : 1f,
                Channel.Brightness => channelCount >= 3
                    ? (data[pixelIndex] * inv255 + data[pixelIndex + 1] * inv255 + data[pixelIndex + 2] * inv255) / 3f
                    : data[pixelIndex] * inv255,
                Channel.MaxRGB => channelCount >= 3
                    ? Math.Max(data[pixelIndex], Math.Max(data[pixelIndex + 1], data[pixelIndex + 2])) * inv255
                    : data[pixelIndex] * inv255,
                Channel.MinRGB => channelCount >= 3
                    ? Math.Min(data[pixelIndex], Math.Min(data[pixelIndex + 1], data[pixelIndex + 2])) * inv255
                    : data[pixelIndex] * inv255,
                _ => data[pixelIndex] * inv255
            };
        }


        /// <summary>
        /// Values are taken as GetPixel returns them, with no scaling or clamping here. Because
        /// Color always has four components, no fallbacks are needed.
        /// </summary>
        private static float[,] ExtractHeightDataFromFloatData(Image image, int width, int height, Channel channel)
        {
            float[,] heightData = new float[width, height];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color pixel = image.GetPixel(x, y);
                    float value = channel switch
                    {
                        Channel.Red => pixel.R,
                        Channel.Green => pixel.G,
                        Channel.Blue => pixel.B,
                        Channel.Alpha => pixel.A,
                        Channel.Brightness => (pixel.R + pixel.G + pixel.B) / 3f,
                        Channel.MaxRGB => Math.Max(pixel.R, Math.Max(pixel.G, pixel.B)),
                        Channel.MinRGB => Math.Min(pixel.R, Math.Min(pixel.G, pixel.B)),
                        _ => pixel.R
                    };
                    heightData[x, y] = value;
                }
            }

            return heightData;
        }

        // Дополнительный метод: создать маску по порогу
        public static bool[,] CreateThresholdMask(Image heightMapImage, float threshold = 0.5f,
            Channel channel = Channel.Red)
        {
            int width = heightMapImage.GetWidth();
            int height = heightMapImage.GetHeight();
            bool[,] mask = new bool[width, height];

            // Float images are thresholded on their float heights with a strict greater-than.
            if (IsFloatFormat(heightMapImage.GetFormat()))
            {
                float[,] heights = ExtractHeightDataFromFloatData(heightMapImage, width, height, channel);
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        mask[x, y] = heights[x, y] > threshold;
                    }
                }
                return mask;
            }

            byte[] data = heightMapImage.GetData();
            Image.Format format = heightMapImage.GetFormat();
            int channelCount = GetChannelCount(format);

            // The threshold is truncated to a byte: 0.5 becomes 127.5 and then 127, so bytes from
            // 128 upward are true and 127 is false.
            byte thresholdByte = (byte)(threshold * 255);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int idx = (y * width + x) * channelCount;
                    byte value = GetChannelByteValue(data, idx, channelCount, channel);
                    // The comparison is strict, so a threshold of 1.0 (byte 255) leaves every cell
                    // false.
                    mask[x, y] = value > thresholdByte;
                }
            }

            return mask;
        }

        /// <summary>
        /// Mirrors GetChannelValue but returns raw bytes with the same fallbacks.
        /// </summary>
        private static byte GetChannelByteValue(byte[] data, int pixelIndex, int channelCount, Channel channel)
        {
            if (channelCount == 1)
            {
                return data[pixelIndex];
            }

            return channel switch
            {
                Channel.Red => data[pixelIndex],
                Channel.Green => channelCount >= 2 ? data[pixelIndex + 1] : (byte)0,
                Channel.Blue => channelCount >= 3 ? data[pixelIndex + 2] : (byte)0,
                Channel.Alpha => channelCount >= 4 ? data[pixelIndex + 3] : (byte)255,
                Channel.Brightness => channelCount >= 3
                    ? (byte)((data[pixelIndex] + data[pixelIndex + 1] + data[pixelIndex + 2]) / 3)
                    : data[pixelIndex],
                Channel.MaxRGB => channelCount >= 3
                    ? Math.Max(data[pixelIndex], Math.Max(data[pixelIndex + 1], data[pixelIndex + 2]))
                    : data[pixelIndex],
                Channel.MinRGB => channelCount >= 3
                    ? Math.Min(data[pixelIndex], Math.Min(data[pixelIndex + 1], data[pixelIndex + 2]))
                    : data[pixelIndex],
                _ => data[pixelIndex]
            };
        }
    }
}
