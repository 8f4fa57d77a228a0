// Stand-in for the outside single-file FastNoiseLite noise library, which no package registry here
// serves. Own code, written from what DomainsGen and WindsGen call: seeded 2-D simplex gradient
// noise (OpenSimplex2 style), cellular noise returning the nearest cell's value, fractal octaves,
// and the BasicGrid domain warp. Values lie roughly in -1..1.
using System;

namespace Stubs
{
    public class FastNoiseLite
    {
        public enum NoiseType { OpenSimplex2, Cellular }
        public enum FractalType { None, FBm }
        public enum CellularReturnType { CellValue }
        public enum DomainWarpType { BasicGrid }

        private int _seed;
        private float _frequency = 0.01f;
        private NoiseType _noiseType = NoiseType.OpenSimplex2;
        private FractalType _fractalType = FractalType.FBm;
        private int _octaves = 1;
        private float _warpAmp = 1;

        public FastNoiseLite(int seed = 1337) { _seed = seed; }

        public void SetSeed(int seed) => _seed = seed;
        public void SetFrequency(float frequency) => _frequency = frequency;
        public void SetNoiseType(NoiseType noiseType) => _noiseType = noiseType;
        public void SetFractalType(FractalType fractalType) => _fractalType = fractalType;
        public void SetFractalOctaves(int octaves) => _octaves = octaves;
        public void SetCellularReturnType(CellularReturnType returnType) { }
        public void SetDomainWarpType(DomainWarpType warpType) { }
        public void SetDomainWarpAmp(float amp) => _warpAmp = amp;

        /// <summary>
        /// Octaves double the frequency and halve the amplitude each time; the sum is normalised.
        /// </summary>
        public float GetNoise(float x, float y)
        {
            int octaves = _fractalType == FractalType.None ? 1 : Math.Max(1, _octaves);
            float sum = 0, amp = 1, norm = 0, f = _frequency;
            for (int i = 0; i < octaves; i++)
            {
                float nx = x * f, ny = y * f;
                sum += amp * (_noiseType == NoiseType.Cellular ? Cellular(_seed + i, nx, ny) : Simplex(_seed + i, nx, ny));
                norm += amp;
                amp *= 0.5f;
                f *= 2;
            }
            return sum / norm;
        }

        /// <summary>
        /// Moves the point by a smooth random offset of up to the warp amplitude, interpolated
        /// between random vectors on a grid.
        /// </summary>
        public void DomainWarp(ref float x, ref float y)
        {
            float gx = x * _frequency, gy = y * _frequency;
            int x0 = (int)MathF.Floor(gx), y0 = (int)MathF.Floor(gy);
            float tx = Fade(gx - x0), ty = Fade(gy - y0);
            float dx = 0, dy = 0;
            for (int j = 0; j < 2; j++)
                for (int i = 0; i < 2; i++)
                {
                    float w = (i == 0 ? 1 - tx : tx) * (j == 0 ? 1 - ty : ty);
                    int h = Hash(_seed, x0 + i, y0 + j);
                    dx += w * ToUnit(h);
                    dy += w * ToUnit(h * 0x2C1B3C6D);
                }
            x += dx * _warpAmp;
            y += dy * _warpAmp;
        }

        private static float Fade(float t) => t * t * (3 - 2 * t);

        private static int Hash(int seed, int x, int y)
        {
            unchecked
            {
                int h = seed ^ (x * 1271371979) ^ (y * 1728082617);
                h *= 0x6bcbc1e1;
                return h ^ (h >> 15);
            }
        }

        private static float ToUnit(int h) => (h & 0xFFFF) / 32767.5f - 1;

        private const float F2 = 0.36602540378f; // (sqrt(3) - 1) / 2
        private const float G2 = 0.21132486540f; // (3 - sqrt(3)) / 6

        private static float Simplex(int seed, float x, float y)
        {
            float s = (x + y) * F2;
            int i = (int)MathF.Floor(x + s), j = (int)MathF.Floor(y + s);
            float t = (i + j) * G2;
            float x0 = x - (i - t), y0 = y - (j - t);
            int i1 = x0 > y0 ? 1 : 0, j1 = 1 - i1;
            // Scaled so that the sum of the three corners, with unit gradients, reaches about ±1.
            return 99 * (Corner(seed, i, j, x0, y0)
                + Corner(seed, i + i1, j + j1, x0 - i1 + G2, y0 - j1 + G2)
                + Corner(seed, i + 1, j + 1, x0 - 1 + 2 * G2, y0 - 1 + 2 * G2));
        }

        private static float Corner(int seed, int i, int j, float x, float y)
        {
            float a = 0.5f - x * x - y * y;
            if (a <= 0) return 0;
            float angle = (Hash(seed, i, j) & 0xFFFF) * (MathF.PI * 2 / 65536);
            a *= a;
            return a * a * (x * MathF.Cos(angle) + y * MathF.Sin(angle));
        }

        /// <summary>
        /// The value of the cell whose jittered feature point lies nearest.
        /// </summary>
        private static float Cellular(int seed, float x, float y)
        {
            int xr = (int)MathF.Round(x), yr = (int)MathF.Round(y);
            float best = float.MaxValue;
            int bestHash = 0;
            for (int i = xr - 1; i <= xr + 1; i++)
                for (int j = yr - 1; j <= yr + 1; j++)
                {
                    int h = Hash(seed, i, j);
                    float px = i + 0.45f * ToUnit(h), py = j + 0.45f * ToUnit(h >> 16);
                    float d = (px - x) * (px - x) + (py - y) * (py - y);
                    if (d < best) { best = d; bestHash = h; }
                }
            return ToUnit(bestHash * 0x2C1B3C6D);
        }
    }
}
