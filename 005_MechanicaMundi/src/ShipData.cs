/*
 * Holds the saved state of one ship, serialized with Newtonsoft.Json. Ship reads and writes hull,
 * durability, name and type here directly, so its changes stay in this record.
 */
using Newtonsoft.Json;

namespace MechanicaMundi
{
    public class ShipData
    {
        [JsonProperty] public string ShipName { get; set; } = "new ship";
        [JsonProperty] public ShipTypes ShipType { get; set; } = ShipTypes.Caravel;
        [JsonProperty] public float Hull { get; set; } = 100;
        [JsonProperty] public float Durability { get; set; } = 100;
        [JsonProperty] public CrewData CrewData { get; set; } = new CrewData();
        [JsonProperty] public CargoData CargoData { get; set; } = new CargoData();

        [JsonConstructor]
        public ShipData() { }
    }
}
