/*
 * Wraps the explored cell set held by CognitaData and derives two things from it. One is the
 * steady wind at each explored water cell. The other is the horizon: unexplored neighbours of
 * explored cells, with separate subsets for coastal and shore regions. The constructor builds both
 * from the saved cells. AddCognitaCells merges new cells into the same set object the data holds,
 * so the saved data grows too, and then updates winds and horizon only for the new cells.
 */
using HexTerra;

using Utils;

namespace MechanicaMundi;


/// <summary>
/// Все виды исследованных данных
/// </summary>
public class Cognita   
{
    #region REGION PROPERTIES
    public HashSet<VecInt2> CognitaCells => _data.CognitaCells;
    public HashSet<VecInt2> HorizonCells { get; } = [];
    public HashSet<VecInt2> HorizonCoastals { get; } = [];
    public HashSet<VecInt2> HorizonShores { get; } = [];
    public Dictionary<VecInt2, Wind> CognitaWinds { get; } = [];
    #endregion

    #region REGION FIELDS
    private readonly CognitaData _data;

    private readonly Mundi Mundi;
    private readonly Terra Terra;
    private readonly RosaVentorum RosaVentorum;

    #endregion

    #region REGION CONSTRUCTION
    public Cognita(CognitaData data, Mundi mundi)
    {
        Mundi = mundi;
        Terra = mundi.Terra;
        RosaVentorum = Mundi.RosaVentorum;

        _data = data;

        LoadCognita();
    }
    private void LoadCognita()
    {
        AddWinds(CognitaCells);
        UpdateHorizonCells(CognitaCells);
    }

    #endregion

    #region REGION ACCESS

    /// <summary>
    /// Returns null for any cell without a recorded wind, which covers land, shore and unexplored
    /// cells.
    /// </summary>
    public Wind GetCognitaWind(VecInt2 cell)
    {
        if(CognitaWinds.TryGetValue(cell, out Wind val)) return val;
        else return null;
    }
    #endregion


    #region REGION UPDATE
    public void AddCognitaCells(HashSet<VecInt2> newCells)
    {
        // The union must come before UpdateHorizonCells, which tests neighbours against
        // CognitaCells. Otherwise two newly explored adjacent cells would put each other on the
        // horizon.
        CognitaCells.UnionWith(newCells);
        AddWinds(newCells);
        UpdateHorizonCells(newCells);
    }
    #endregion


    #region REGION INNER LOGIC
    private void AddWinds(HashSet<VecInt2> newCells)
    {
        foreach (VecInt2 cell in newCells)
        {
            var reg = Terra.Region(cell);
            // Only Ocean and Coastal cells get a wind. TryAdd keeps the first wind recorded, so
            // re-adding an explored cell does not replace its wind.
            bool water = reg == Regions.Ocean || reg == Regions.Coastal;
            if (water)
            {
                Wind wind = RosaVentorum.GetSteadyWind(cell);
                CognitaWinds.TryAdd(cell, wind);
            }
        }
    }

    private void UpdateHorizonCells(HashSet<VecInt2> cogCells)
    {
        // Newly explored cells first leave every horizon set. The loop then adds each of their
        // neighbours that is still unexplored.
        HorizonCells.ExceptWith(cogCells);
        HorizonCoastals.ExceptWith(cogCells);
        HorizonShores.ExceptWith(cogCells);

        foreach (var cell in cogCells)
        {
            foreach (VecInt2 l in Terra.GetNeighbours(cell))
            {
                if (CognitaCells.Contains(l) == false)
                {
                    HorizonCells.Add(l);

                    if (Terra.Region(l) == Regions.Coastal) HorizonCoastals.Add(l);
                    if (Terra.Region(l) == Regions.Shore) HorizonShores.Add(l);
                }
            }
        }
    }
    #endregion
}
