/*
 * Serializable contract state holding the type, level, target cell, snapshot of known cells, newly
 * found cells and running score. Its defaults describe no contract and no target.
 */
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class ContratoData
{
    [JsonProperty]
    public ContratoTypes ContratoType        { get; set; } = ContratoTypes.NoContrato;
    [JsonProperty]
    public int           Level               { get; set; } = 0;
    [JsonProperty]
    public VecInt2       TargetCell          { get; set; } = VecInt2.None;
    [JsonProperty]
    public HashSet<VecInt2> CasaCognitaCells { get; set; } = new ();
    [JsonProperty]
    public HashSet<VecInt2> NewCognitaCells  { get; set; } = new ();
    [JsonProperty]
    public int           EstimatedScorePoints { get; set; } = 0;

    [JsonConstructor]
    public ContratoData()
    {
        
    }
}
