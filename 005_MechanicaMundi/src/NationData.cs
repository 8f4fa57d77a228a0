/*
 * Serialized nation settings; HomePort holds a settlement name, matched against SettlName when a
 * Nation is built.
 */
using Newtonsoft.Json;

namespace MechanicaMundi;

public class NationData{
    [JsonProperty]
    public string NationName{get; set;} = "no nation";
    [JsonProperty]
    public string HomePort{get; set;} = "";
    [JsonProperty]
    public CognitaData CognitaData{get; set;} = new();

    [JsonConstructor]
    public NationData(){}
}
