/*
 * Maps a world coordinate to a cellular-noise cell value, so that nearby points share a value and
 * the map splits into irregular regions. The point is first shifted by the offset and then bent by
 * a domain warp before the cellular lookup, which makes the region borders wavy instead of
 * straight.
 */
using System.Numerics;
using Stubs;
using Utils;

namespace MechanicaMundi
{
    public class DomainsGen
    {
        private readonly FastNoiseLite DomainsNoise = new FastNoiseLite(1337);
        private readonly FastNoiseLite WarpNoise = new FastNoiseLite(1337);
        private Vector2 offset = Vector2.Zero;
        private float frec = 0.006f;

        public DomainsGen() { GenerateNoise(); }

        private void GenerateNoise()
        {            
            DomainsNoise.SetNoiseType(FastNoiseLite.NoiseType.Cellular);
            DomainsNoise.SetFrequency(frec);
            DomainsNoise.SetFractalType(FastNoiseLite.FractalType.None);
            DomainsNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.CellValue);

            WarpNoise.SetDomainWarpType(FastNoiseLite.DomainWarpType.BasicGrid);            
            WarpNoise.SetDomainWarpAmp(30);
            WarpNoise.SetFractalOctaves(3);
            WarpNoise.SetFractalType(FastNoiseLite.FractalType.None);          
        }
        public void SetSeed(int seed) { DomainsNoise.SetSeed(seed); GenerateNoise(); }
        public void SetFrequency(float f) { frec = f; DomainsNoise.SetFrequency(frec); }
        public void SetOffset(float x, float y) => offset = new Vector2(x, y);

        public float GetNoise(float x, float y)
        {
            float nx = offset.X + x;
            float ny = offset.Y + y;

            // DomainWarp moves nx and ny in place, scaled by the amplitude of 30 set in
            // GenerateNoise. The warped pair, not the raw input, chooses the cell.
            WarpNoise.DomainWarp(ref nx, ref ny);

            return DomainsNoise.GetNoise(nx, ny);
        }
    }
}
