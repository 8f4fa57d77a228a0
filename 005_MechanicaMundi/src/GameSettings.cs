/*
 * Serializable tuning values with defaults: LocusRange 4, LocusFleetScale 0.5 and
 * WindChangeInterval 3. Gl holds the instance currently in use.
 */
using Newtonsoft.Json;

namespace MechanicaMundi;

public class GameSettings
{
    [JsonProperty]
    public int LocusRange { get; set; } = 4;
    [JsonProperty]
    public float LocusFleetScale { get; set; } = 0.5f;
    [JsonProperty]
    public int WindChangeInterval {  get; set; } = 3;

    [JsonConstructor]
    public GameSettings()
    {
    }
}
