/*
 * Serializable crew state: the crew count starts at zero, while enthusiasm, morale and health each
 * start at 100.
 */
using Newtonsoft.Json;

namespace MechanicaMundi;

public class CrewData
{
    [JsonProperty]
    public int     NofCrew    { get; set; } = 0;
    [JsonProperty]
    public float   Enthusiasm { get; set; } = 100;
    [JsonProperty]
    public float   Moral      { get; set; } = 100;
    [JsonProperty]
    public float   Health     { get; set; } = 100;

    [JsonConstructor]
    public CrewData()
    {
        
    }
}
