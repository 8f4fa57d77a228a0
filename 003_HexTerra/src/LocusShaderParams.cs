/*
 * Holds three float parameters with defaults, marked for Json.NET so they round-trip through its
 * parameterless constructor.
 */
using Newtonsoft.Json;
using Utils;

namespace HexTerra
{
    public class LocusShaderParams
    {
        [JsonProperty]
        public float ShoreFrequency { get; set; } = 500.0f;

        [JsonProperty]
        public float DistortionAmplitude { get; set; } = 0.75f;

        [JsonProperty]
        public float DistortionGrain { get; set; } = 12.0f;

        [JsonConstructor]
        public LocusShaderParams() {}
    }
}
