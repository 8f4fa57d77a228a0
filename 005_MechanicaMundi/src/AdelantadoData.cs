/*
 * Serializable save record for one adelantado, with defaults for a new one. AAdelantado reads and
 * mutates it directly, so reputation and chronicles changed at runtime are what a save writes. The
 * parameterless JsonConstructor lets Newtonsoft.Json create it with these defaults and then
 * overwrite the properties present in the JSON.
 */
using Newtonsoft.Json;

namespace MechanicaMundi;

public class AdelantadoData
{
    [JsonProperty] public string AdelantadoName { get; set; } = "NewAdelantado";
    [JsonProperty] public int AdelNum { get; set; } = 0;
    [JsonProperty] public string NationName { get; set; } = "Spain";
    [JsonProperty] public int Reputation { get; set; } = 0;
    [JsonProperty] public int Gold { get; set; } = 100;
    [JsonProperty] public UnitTypes ActiveUnit { get; set; } = UnitTypes.Fleet;
    [JsonProperty] public FleetData FleetData { get; set; } = new();
    [JsonProperty] public SquadData SquadData { get; set; } = new();
    [JsonProperty] public CognitaData CognitaData { get; set; } = new();
    [JsonProperty] public ContratoData ContratoData { get; set; } = new();
    [JsonProperty] public VoyageData VoyageData { get; set; } = new();
    [JsonProperty] public List<VoyageResultData> VoyageChronicles { get; set; } = new();

    [JsonConstructor]
    public AdelantadoData()
    {
    }
}
