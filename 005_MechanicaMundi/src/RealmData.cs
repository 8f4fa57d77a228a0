/*
 * Serialized realm with its traded goods and domain cells. MundiEditor places realm villages only
 * on seeds inside Domains and keeps native domains out of every realm's cells.
 */
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class RealmData{
    #region Properties
    [JsonProperty]
    public string RealmName{get; set;} = "";
    [JsonProperty]
    public GoodsTypes ImpGoods{get; set;} = GoodsTypes.Provision;
    [JsonProperty]
    public GoodsTypes ExpGoods{get; set;} = GoodsTypes.Provision;
    [JsonProperty]
    public HashSet<VecInt2> Domains{get; set;} = [];
    [JsonProperty]
    public VecInt2 AverageCell{get; set;} = VecInt2.None;
    #endregion

    #region Constructor
    [JsonConstructor]
    public RealmData(){}
    #endregion
}
