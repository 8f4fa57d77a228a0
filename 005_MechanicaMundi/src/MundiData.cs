/*
 * Serializable root of a world's state, whose defaults describe a new, empty world. Mundi builds
 * its services from these collections at construction, and AutoSave writes the same object back
 * with the current date. MundiEditor changes the collections in place during map creation. Terrain
 * is not held here but read from a separate file.
 */
using HexTerra;
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class MundiData{
    [JsonProperty]
    public DateTime Date{get; set;} = new DateTime(1499, 2, 3);
    [JsonProperty]
    public string MundiName{get; set;} = "new_mundi";

    [JsonProperty]
    public List<NationData> NationsData{get; set;} = [];
    [JsonProperty]
    public HashSet<NativeData> NativesData{get; set;} = [];
    [JsonProperty]
    public HashSet<RealmData> RealmsData{get; set;} = [];
    [JsonProperty]
    public PlayerData PlayerData{get; set;} = new();
    [JsonProperty]
    public HashSet<BotAdelData> BotAdelsData{get; set;} = [];
    
    /// <summary>
    /// Data de las masas de tierra
    /// </summary>
    [JsonProperty]
    public List<LandData> LandsData{get; set;} = [];
    
    /// <summary>
    /// Data de los asentamientos
    /// </summary>
    [JsonProperty]
    public HashSet<SettlementData> SettlementsData{get; set;} = [];

    /// <summary>
    /// Data de las zonas
    /// </summary>
    [JsonProperty]
    public List<ZoneData> ZonesData{get; set;} = [];

    [JsonProperty]
    public WindMatrixData WindMatrixData{get; set;} = new();

    [JsonProperty]
    public PadronRealData  PadronRealData{get; set;} = new();

    [JsonConstructor]
    public MundiData(){}
}
