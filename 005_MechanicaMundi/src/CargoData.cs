/*
 * Serializable cargo record mapping each goods type to an amount; a new instance starts with zero
 * provisions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MechanicaMundi;

public class CargoData
{
    [JsonProperty]
    public Dictionary<GoodsTypes, float>  Goods   { get; set; } = new () { { GoodsTypes.Provision, 0 } };

    [JsonConstructor]
    public CargoData()
    {
        
    }
}
