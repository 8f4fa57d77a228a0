/*
 * Serializable holder of the explored cell set, which Cognita reads and extends in place.
 */
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class CognitaData
{
    [JsonProperty]
    public HashSet<VecInt2> CognitaCells { get; set; } = new();

    [JsonConstructor]
    public CognitaData()
    {
    }
}
