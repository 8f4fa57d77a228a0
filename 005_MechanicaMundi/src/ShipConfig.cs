/*
 * Holds per-type ship characteristics read from JSON. Any property the JSON omits keeps its
 * default here, and the polar diagram defaults to 181 zeros.
 */
using Newtonsoft.Json;

namespace MechanicaMundi
{
    public class ShipConfig
    {
        [JsonProperty] public int Leventik { get; set; } = 45;
        [JsonProperty] public int Tonnage { get; set; } = 80;
        [JsonProperty] public int MinCrew { get; set; } = 10;
        [JsonProperty] public int MaxCrew { get; set; } = 100;
        [JsonProperty] public float MaxSpeed { get; set; } = 9;
        [JsonProperty] public float MeanPolarSpeed { get; set; } = 4;
        [JsonProperty] public float[] PolarDiagram { get; set; } = new float[181];

        [JsonConstructor]
        public ShipConfig() { }
    }
}
