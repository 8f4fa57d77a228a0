/*
 * Produces wind for map cells from two noise fields, one for direction and one for strength.
 * Seeds, frequencies and offsets live in a WindsGenData object that GetData hands out. The Update
 * methods store new values there and then reconfigure the matching noise. Offsets are read on
 * every GetWind call, so changing them needs no reconfiguration.
 */
using System.Numerics;
using Stubs;
using Utils;

namespace MechanicaMundi
{
    public class WindsGen
    {
        private readonly int Width;
        private readonly int Height;

        private readonly FastNoiseLite CNoise = new FastNoiseLite(1337);
        private readonly FastNoiseLite PNoise = new FastNoiseLite(1337);
        private readonly float MinPower = 0;
        private readonly float MaxPower = 40;
        private WindsGenData _WindsData = new WindsGenData();

        public WindsGen(VecInt2 mapSize)
        {
            Width = mapSize.X;
            Height = mapSize.Y;
            GenerateCourseNoise();
            GeneratePowerNoise();
        }

        public void UpdateCourseNoise(int seed, float frequency)
        {
            _WindsData.CourseSeed = seed;
            _WindsData.CourseFrequency = frequency;
            GenerateCourseNoise();
        }

        public void UpdatePowerNoise(int seed, float frequency)
        {
            _WindsData.PowerSeed = seed;
            _WindsData.PowerFrequency = frequency;
            GeneratePowerNoise();
        }

        public void SetCourseOffset(Vector2 offset) => _WindsData.CourseOffset = offset;
        public void SetPowerOffset(Vector2 offset) => _WindsData.PowerOffset = offset;

        private void GenerateCourseNoise()
        {
            CNoise.SetSeed(_WindsData.CourseSeed);
            CNoise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2);
            CNoise.SetFractalOctaves(3);
            CNoise.SetFrequency(_WindsData.CourseFrequency);
        }

        private void GeneratePowerNoise()
        {
            PNoise.SetSeed(_WindsData.PowerSeed);
            PNoise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2);
            PNoise.SetFractalOctaves(4);
            PNoise.SetFrequency(_WindsData.PowerFrequency);
        }

        public WindsGenData GetData() => _WindsData;

        /// <summary>
        /// Cells outside the map give null. Offsets are scaled by map size, so an offset X of 0.5
        /// shifts sampling by half the map width. Power noise in -1..1 is remapped to 0..40, so a
        /// noise of 0 gives 20. Course noise times 180 gives a direction in -180..180.
        /// </summary>
        public WindData? GetWind(int x, int y)
        {
            if (x < 0 || x >= Width || y < 0 || y >= Height) return null;

            float tempPowerWind = PNoise.GetNoise(x + Width * _WindsData.PowerOffset.X,
                                                  y + Height * _WindsData.PowerOffset.Y);
            float powerWind = MathUtils.Lerp(MinPower, MaxPower, (tempPowerWind + 1) / 2);

            return new WindData
            {
                Course = CNoise.GetNoise(x + Width * _WindsData.CourseOffset.X,
                                         y + Height * _WindsData.CourseOffset.Y) * 180,
                WindType = Wind.AdjustWindType(powerWind)
            };
        }
    }
}
