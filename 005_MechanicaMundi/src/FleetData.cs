/*
 * The saved fleet, serialized as JSON: its unit data, which holds its route, and one record per
 * ship.
 */
using Newtonsoft.Json;

namespace MechanicaMundi
{
    public class FleetData
    {
        [JsonProperty]
        public UnitData UnitData { get; set; } = new UnitData();
        [JsonProperty] public List<ShipData> Ships { get; set; } = new List<ShipData>();

        [JsonConstructor]
        public FleetData() { }
    }    
}
