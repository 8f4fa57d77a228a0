/*
 * Wraps a Godot FastNoiseLite set to cellular noise that returns a per-cell value with domain
 * warping, so samples form regions of constant value with warped borders. The constructor
 * configures the noise once. Seed and frequency setters forward to the noise object, and a stored
 * 2D offset is added to every sample coordinate before sampling.
 */
using Godot;
using Utils;

namespace GodotUtils{
    public class GodotDomainsGen
    {
        readonly FastNoiseLite DomainsNoise = new FastNoiseLite();

        /// <summary>
        /// Kept apart from the noise object's own Offset, which GenerateNoise sets to zero; only
        /// this value shifts the coordinates passed to GetNoise.
        /// </summary>
        Vector2 offset = Vector2.Zero;
        public GodotDomainsGen()
        {
            GenerateNoise();

        }

        void GenerateNoise()
        {
            DomainsNoise.NoiseType = FastNoiseLite.NoiseTypeEnum.Cellular;      // Клеточный шум
            DomainsNoise.Frequency = 0.006f;               // Меньше = крупнее детали

            DomainsNoise.FractalType = FastNoiseLite.FractalTypeEnum.None; // Без слоёв детализации (чтобы не было рваных краёв)

            DomainsNoise.CellularReturnType = FastNoiseLite.CellularReturnTypeEnum.CellValue; // Значение ячейки

            DomainsNoise.DomainWarpEnabled = true;
            DomainsNoise.DomainWarpType = FastNoiseLite.DomainWarpTypeEnum.BasicGrid;
            DomainsNoise.DomainWarpFractalType = FastNoiseLite.DomainWarpFractalTypeEnum.None;
            DomainsNoise.DomainWarpFractalOctaves = 3;
            DomainsNoise.Offset = Vector3.Zero; // Смещение

        }
        public void SetSeed(int seed)
        {
            DomainsNoise.SetSeed(seed);
        }
        public void SetFrequency(float f)
        {
            // Replaces the 0.006 frequency set in GenerateNoise.
            DomainsNoise.SetFrequency(f);
        }
        public void SetOffset(float x, float y)
        {
            offset = new Vector2(x,y);
        }

        public float GetNoise(float x, float y)
        {
            // With offset (100, 0), sampling (5, 5) reads the noise at (105, 5).
            float nx = offset.X + x;
            float ny = offset.Y + y;
            return DomainsNoise.GetNoise2D(nx, ny);
        }


    }


}
