/*
 * Serializable unit state that AUnit reads and writes directly: cell, position and the route's
 * waypoint list.
 */
using System.Numerics;
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class UnitData
{
    [JsonProperty] public VecInt2 Coor { get; set; } = VecInt2.None;
    [JsonProperty] public Vector2 Position { get; set; } = Vector2.Zero;
    [JsonProperty] public List<VecInt2> RouteData { get; set; } = [];

    [JsonConstructor]
    public UnitData()
    {
    }

}
