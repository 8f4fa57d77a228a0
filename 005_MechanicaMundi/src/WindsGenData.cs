/*
 * Stores the saved settings for the wind noise: a seed, frequency and offset for direction and for
 * strength. WindsGen treats the offsets as fractions of the map size when it samples.
 */
using Utils;
using System.Numerics;
using Newtonsoft.Json;

namespace MechanicaMundi
{
    public class WindsGenData
    {
        [JsonProperty] public int CourseSeed { get; set; } = 0;
        [JsonProperty] public float CourseFrequency { get; set; } = 0.003f;
        [JsonProperty] public Vector2 CourseOffset { get; set; } = Vector2.Zero;
        [JsonProperty] public int PowerSeed { get; set; } = 0;
        [JsonProperty] public float PowerFrequency { get; set; } = 0.003f;
        [JsonProperty] public Vector2 PowerOffset { get; set; } = Vector2.Zero;

        [JsonConstructor]
        public WindsGenData() { }
    }
}
