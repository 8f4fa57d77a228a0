/*
 * Converts images into byte grids: heights from the red channel scaled to 0..255, or a 0/1 land
 * mask from a chosen channel and threshold. Grids are stored in a small binary format that starts
 * with width and height as 32-bit integers, followed by rows in y order. Heights take one byte per
 * cell. The land mask packs eight cells per byte, most significant bit first, and pads each row to
 * whole bytes. Bounds-checked lookups return false or 0 outside the grid.
 */
using Godot;
using System.IO;


namespace GodotUtils
{
    public static class MapMask
    {
        public static byte[,] CreateHeightData(Image image)
        {
            int width = image.GetWidth();
            int height = image.GetHeight();
            byte[,] data = new byte[width, height];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color pixel = image.GetPixel(x, y);
                    // The cast truncates: R = 0.5 gives 127.5 and is stored as 127.
                    data[x, y] = (byte)(pixel.R * 255); // R = высота
                }
            }
            return data;
        }

        public static byte[,] CreateMask(Image image, int colorNum, float threshold)
        {

            int width = image.GetWidth();
            int height = image.GetHeight();
            byte[,] data = new byte[width, height];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color pixel = image.GetPixel(x, y);
                    float value = pixel.R; // По сути все компоненты одинаковы, используем R
                    // colorNum 1 selects green, 2 selects blue, and any other value keeps red.
                    if (colorNum == 1)
                        value = pixel.G;
                    if (colorNum == 2)
                        value = pixel.B;

                    // The threshold is inclusive here, so a value equal to it counts as land.
                    data[x, y] = value >= threshold ? (byte)1 : (byte)0; // 1 = суша, 0 = вода
                }
            }
            return data;
        }

        public static void SaveHeightData(byte[,] heightData, string path)
        {
            int width = heightData.GetLength(0);
            int height = heightData.GetLength(1);

            using (var stream = File.OpenWrite(path))
            using (var writer = new BinaryWriter(stream))
            {
                // BinaryWriter writes each int as 4 little-endian bytes. The width-then-height
                // order must match the readers.
                writer.Write(width);
                writer.Write(height);

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // One byte per cell, so the file is 8 + width * height bytes long.
                        writer.Write(heightData[x, y]);
                    }
                }
            }
        }

        public static void SaveLandMask(byte[,] landMask, string path)
        {
            int width = landMask.GetLength(0);
            int height = landMask.GetLength(1);

            using (var stream = File.OpenWrite(path))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(width);
                writer.Write(height);

                // Each row starts a fresh byte, so rows never share a byte; a width of 10 gives 2
                // bytes per row, and the second byte holds x = 8 and 9 in its top two bits.
                for (int y = 0; y < height; y++)
                {
                    byte currentByte = 0;
                    int bitPosition = 0;

                    for (int x = 0; x < width; x++)
                    {
                        // Only the value 1 sets a bit; any other value is stored as 0.
                        if (landMask[x, y] == 1)
                        {
                            // Column bitPosition 0 lands in bit 7. Cells 1, 0, 1 at the end of a
                            // row are flushed as binary 10100000, which is 160.
                            currentByte |= (byte)(1 << (7 - bitPosition));
                        }

                        bitPosition++;
                        // The byte is flushed when 8 bits are filled or the row's last column is
                        // reached, which pads the tail of each row with zero bits.
                        if (bitPosition == 8 || x == width - 1)
                        {
                            writer.Write(currentByte);
                            currentByte = 0;
                            bitPosition = 0;
                        }
                    }
                }
            }
        }

        public static byte[,] LoadHeightData(string path)
        {
            using (var stream = File.OpenRead(path))
            using (var reader = new BinaryReader(stream))
            {
                // Reads the header in the order SaveHeightData writes it; a truncated file makes
                // BinaryReader throw EndOfStreamException.
                int width = reader.ReadInt32();
                int height = reader.ReadInt32();
                byte[,] data = new byte[width, height];

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        data[x, y] = reader.ReadByte();
                    }
                }
                return data;
            }
        }

        public static byte[,] LoadLandMask(string path)
        {
            using (var stream = File.OpenRead(path))
            using (var reader = new BinaryReader(stream))
            {
                int width = reader.ReadInt32();
                int height = reader.ReadInt32();
                byte[,] mask = new byte[width, height];

                for (int y = 0; y < height; y++)
                {
                    int bitPosition = 0;
                    // The first byte of each row is read up front. Later bytes are read only after
                    // 8 bits are used and columns remain, matching the writer's per-row padding.
                    byte currentByte = reader.ReadByte();

                    for (int x = 0; x < width; x++)
                    {
                        // Shifts bit (7 - bitPosition) down and stores it as 0 or 1.
                        mask[x, y] = (byte)(((currentByte >> (7 - bitPosition)) & 1) == 1 ? 1 : 0);

                        bitPosition++;
                        if (bitPosition == 8 && x < width - 1)
                        {
                            currentByte = reader.ReadByte();
                            bitPosition = 0;
                        }
                    }
                }
                return mask;
            }
        }

        // Улучшенный метод проверки суши с проверкой границ
        public static bool IsLand(byte[,] landMask, int x, int y)
        {
            // Coordinates outside the grid count as water.
            if (x < 0 || x >= landMask.GetLength(0) || y < 0 || y >= landMask.GetLength(1))
                return false;
            return landMask[x, y] == 1;
        }

        public static byte  GetHeight(byte[,] heightData, int x, int y)
        {
            // Out-of-range coordinates return 0, which cannot be told apart from a real height of
            // 0.
            if (x < 0 || x >= heightData.GetLength(0) || y < 0 || y >= heightData.GetLength(1))
                return 0;
            return heightData[x, y];
        }

    }
}
