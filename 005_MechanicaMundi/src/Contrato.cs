/*
 * Wraps the contract stored inside an AdelantadoData, so every read and write goes straight to
 * that stored object. LoadContrato copies another contract's fields into it. The Check methods
 * award discovery points only for cells outside the base's snapshot, and each cell scores once.
 */
using HexTerra;
using Utils;

namespace MechanicaMundi;

public class Contrato
{
    private readonly AdelantadoData _adelantadoData;
    /// <summary>
    /// This is resolved on every access, so it follows whatever ContratoData the AdelantadoData
    /// currently holds.
    /// </summary>
    private          ContratoData   _data  { get => _adelantadoData.ContratoData; }
    public ContratoTypes            ContratoType { get => _data.ContratoType; }
    public int                      Level        { get => _data.Level;        }
    public VecInt2                  TargetCell   { get => _data.TargetCell;   }

    private HashSet<VecInt2> CasaCognitaCells { get => _data.CasaCognitaCells; }
    public  HashSet<VecInt2> NewCognitaCells  { get => _data.NewCognitaCells; }
    
    public int      EstimatedScorePoints { get => _data.EstimatedScorePoints; private set => _data.EstimatedScorePoints = value; }
    public Contrato(AdelantadoData data)
    {
        _adelantadoData =  data;
    }
    
    public void LoadContrato(ContratoData data)
    {
        _data.ContratoType        =  data.ContratoType;
        _data.Level               =  data.Level;
        _data.TargetCell          =  data.TargetCell;
        // Both sets are assigned by reference, so they are shared with the passed data rather than
        // copied.
        _data.CasaCognitaCells    =  data.CasaCognitaCells;
        _data.NewCognitaCells     =  data.NewCognitaCells;
        _data.EstimatedScorePoints = data.EstimatedScorePoints;
    }

    public ContratoData GetData() => _data;
    public void NoContrato()   => _data.ContratoType = ContratoTypes.NoContrato;
    public void DemoContrato() => _data.ContratoType = ContratoTypes.DEMO;

    public bool IsCasaCognita(VecInt2 cell) => CasaCognitaCells.Contains(cell);
    
    /// <summary>
    /// Points are added only for a cell not yet in NewCognitaCells.
    /// </summary>
    private void AddDiscovery(DiscovaryTypes discoveryType, VecInt2 cell)
    {
        // For example, a first report of a coastal cell adds 12 points; a second report of the
        // same cell adds nothing.
        if (NewCognitaCells.Add(cell))
            EstimatedScorePoints += DiscoveryPoints.GetPointsForDiscovery(discoveryType);
    }
    
    public void CheckNewCoastal(VecInt2 cell)
    {
        // A cell the base already knew when the contract was issued earns nothing, even if it is
        // seen on this voyage.
        if(!IsCasaCognita(cell))
            AddDiscovery(DiscovaryTypes.Coastal, cell);
    }
    public void CheckNewOceanic(VecInt2 cell)
    {
        if (!IsCasaCognita(cell))
            AddDiscovery(DiscovaryTypes.Oceanic, cell);
    }
    public void CheckNewSettlement(VecInt2 cell)
    {
        if (!IsCasaCognita(cell))
            AddDiscovery(DiscovaryTypes.Settlements, cell);
    }
}
