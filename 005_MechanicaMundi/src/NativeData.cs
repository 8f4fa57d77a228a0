/*
 * Serialized native people with its domain cells; MundiEditor sets aggression and trading to
 * random values in [0, 1).
 */
using HexTerra;
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class NativeData{
    [JsonProperty]
    public string NativeName{get; set;} = "";
    [JsonProperty]
    public float Aggression{get; set;} = 0.5f;
    [JsonProperty]
    public float Trading{get; set;} = 0.5f;
    [JsonProperty]
    public HashSet<VecInt2> Domains{get; set;} = [];

    [JsonConstructor]
    public NativeData(){}
}
