/*
 * Defines the serializable goods source record, the saved form of a land (LandData) and the
 * runtime Land built from it. Land copies the name, number and type from its data and computes a
 * center cell as the rounded mean of its cells' coordinates. It keeps that center only if the cell
 * actually belongs to the land. LandSeedsGen fills the seed lists in LandData.
 */
using System.Numerics;
using HexTerra;
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class GoodsSourceData
{
    [JsonProperty]
    public GoodsTypes GoodsType { get; set; } = GoodsTypes.Provision;
    [JsonProperty]
    public VecInt2 Coor { get; set; } = VecInt2.None;
    [JsonProperty]
    public float Capacity { get; set; } = 1.0f;

    [JsonConstructor]
    public GoodsSourceData()
    {
    }
}

public class Land
{
    private LandData _data;
    
    public string LandName;
    public int LandNum;
    public LandTypes LandType;
    /// <summary>
    /// Returns a fresh copy of the stored center, or null when the averaged cell is not one of the
    /// land's cells.
    /// </summary>
    public VecInt2? Center
    {
        get
        {
            if(centerCell != null)
                return new VecInt2(centerCell.Value.X,centerCell.Value.Y);
            else
                return null;
        
        }
    }
    
    List<TerraCellData> cells;
    
    VecInt2? centerCell;
  

    public Land(LandData data, List<TerraCellData> _cells)
    {
        _data = data;
        LandName = data.LandName;
        LandNum = data.LandNum;
        LandType = data.LandType;

        cells = _cells;
        Vector2 avgCell = Vector2.Zero;
        foreach (TerraCellData item in cells)
        {
            avgCell.X += item.Coor.X;
            avgCell.Y += item.Coor.Y;
        }
        // Example: cells (0,0), (1,0) and (3,0) average to X 4/3, which rounds to 1, giving (1,0),
        // which is a land cell. Math.Round rounds halves to even, so a mean of 2.5 becomes 2. For
        // a ring-shaped or C-shaped land the mean can fall outside the land.
        avgCell.X = (int)Math.Round(avgCell.X / cells.Count);
        avgCell.Y = (int)Math.Round(avgCell.Y / cells.Count);
        
        // With an empty cell list nothing can match, so Center is null.
        bool fnd = cells.Exists(c => c.Coor.X == avgCell.X && c.Coor.Y == avgCell.Y);
        if (fnd)
            centerCell = new VecInt2((int)avgCell.X, (int)avgCell.Y);
        else
            centerCell = null;
    }

    
}
#region REGION LAND DATA

public class LandData
{
    [JsonProperty]
    public string LandName { get; set; } = "NoNameLand";
    [JsonProperty]
    public int LandNum { get; set; } = 0;
    [JsonProperty]
    public ulong Hash { get; set; } = 0;
    [JsonProperty]
    public LandTypes LandType { get; set; } = LandTypes.Ocean;
    /// <summary>
    /// Overwritten by LandSeedsGen.CalcNativesSeeds for white and native lands.
    /// </summary>
    [JsonProperty]
    public List<VecInt2> NativeSeeds { get; set; } = [];
    /// <summary>
    /// Overwritten by LandSeedsGen.CalcLegendSeeds for Legends lands.
    /// </summary>
    [JsonProperty]
    public HashSet<VecInt2> LegendsSeeds { get; set; } = [];
    [JsonProperty]
    public List<GoodsSourceData> GoodsSourcesData { get; set; } = [];
    [JsonProperty]
    public VecInt2 AverageCell { get; set; } = VecInt2.None;

    [JsonConstructor]
    public LandData()
    {
    }
}

#endregion
