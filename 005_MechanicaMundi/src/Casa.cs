/*
 * Keeps the home base's record of known cells through a Cartograph and derives navigation targets
 * from it. After a voyage, VerifyVoyageResult splits the reported cells into new and already known
 * ones and counts discoveries by region in each group. It hands those counts to the adelantado,
 * then merges the cells into the Cartograph and recomputes targets. UpdateTargets combines coastal
 * horizon cells with grid points near known territory, drops cells already assigned in
 * AdelantadoTargets, and thins clusters. GetContrato records the chosen cell per adelantado name,
 * so later target updates skip it.
 */
using HexTerra;
using Utils;


namespace MechanicaMundi;

public class Casa
{
    private readonly Mundi Mundi;
    private readonly Terra Terra;
    public Cartograph Cartograph { get; }
    public IReadOnlySet<VecInt2>               CognitaCells => Cartograph.CognitaCells;
    public IReadOnlySet<Settlement>            Settlements  => Cartograph.CognitaSettlements;
        
    //--- for navigation targets
    private HashSet<VecInt2> OceanTargets             = new();
    public readonly HashSet<VecInt2> CoastalTargets   = new();
    public readonly Random           rnd              = new ();
    public readonly Dictionary<string, VecInt2> AdelantadoTargets = new ();
    private readonly int MIN_TARGETS_COUNT     = 6; // to prevent clusterization (if there are too few values in list)
    /// <summary>
    /// In ClusterizeTargets, a candidate closer than this to any later candidate is dropped.
    /// </summary>
    private readonly int MIN_TARGETS_DISTANCE  = 4;
    /// <summary>
    /// Caps the ocean candidates, taken in the order the candidate set enumerates.
    /// </summary>
    private readonly int MAX_OCEAN_TARGETS     = 5;

    //--- ctor
    public Casa(CognitaData data, Mundi mundi)
    {
        Mundi   = mundi;
        Terra   = mundi.Terra;
        Cartograph = new (data, mundi);
        UpdateTargets();
    }
    
    //--- после похода адмирала
    // newCognita - данные полученные после похода адмирала
    public void    VerifyVoyageResult(AAdelantado adelantado, HashSet<VecInt2> newCognita)
    {
        // New cells score as primary discoveries, and cells already known but seen again score as
        // secondary ones.
        HashSet<VecInt2> newCells = 
            [.. newCognita.Except(CognitaCells)];
        HashSet<VecInt2> secondaryCells = 
            [.. newCognita.Intersect(CognitaCells)];
                
        Dictionary<DiscovaryTypes, int> discoveries          = new ();
        Dictionary<DiscovaryTypes, int> secondaryDiscoveries = new ();
        // Every type starts at zero so the += below never meets a missing key and the result
        // always carries all types.
        foreach (DiscovaryTypes value in Enum.GetValues<DiscovaryTypes>())
        {
            discoveries.Add(value, 0);
            secondaryDiscoveries.Add(value, 0);
        }
                    
        HashSet<VecInt2> DiscoveredLands   = new ();
        HashSet<VecInt2> DiscoveredCoastals = new ();
        foreach (var coor in newCells)
        {
            switch (Terra.Region(coor))
            {
            case Regions.Ocean:
                discoveries[DiscovaryTypes.Oceanic] += 1;
                break;

            case Regions.Coastal:
                discoveries[DiscovaryTypes.Coastal] += 1;
                DiscoveredCoastals.Add(coor);
                break;

            case Regions.GreatLand:
            case Regions.Land:
                DiscoveredLands.Add(coor);
                discoveries[DiscovaryTypes.Lands]   += 1;
                // A land cell with a settlement counts once as land and once more as a settlement.
                if (Mundi.SettlRector.TryGetSettlement(coor, out var port))
                {
                    discoveries[DiscovaryTypes.Settlements] += 1;
                }
                break;
            }
        }
        foreach (var coor in secondaryCells)
        {
            switch (Terra.Region(coor))
            {
            case Regions.Ocean:
                secondaryDiscoveries[DiscovaryTypes.Oceanic] += 1;
                break;

            case Regions.Coastal:
                secondaryDiscoveries[DiscovaryTypes.Coastal] += 1;
                break;

            case Regions.GreatLand:
            case Regions.Land:
                secondaryDiscoveries[DiscovaryTypes.Lands]   += 1;
                if (Mundi.SettlRector.TryGetSettlement(coor, out var port))
                {
                    secondaryDiscoveries[DiscovaryTypes.Settlements] += 1;
                }
                break;
            }
        }            

        VoyageResultData result = new ()
        {
            Discoveries          = discoveries,
            SecondaryDiscoveries = secondaryDiscoveries,
            DiscoveredLands      = DiscoveredLands,
            DiscoveredCoastals   = DiscoveredCoastals
        };
        // The adelantado receives the counts first; the merge after it changes CognitaCells and
        // the targets.
        adelantado.VoyageResult(result);
        AddCognitaCells(newCognita, adelantado);
    }
    // добавляет открытые координаты в базу данных капитании
    private void AddCognitaCells(HashSet<VecInt2> newCells, AAdelantado adelantado)
    {
        Cartograph.AddCognitaCells(newCells);
        UpdateTargets();
        // TryAdd only registers a name that has no entry yet, with no target; an existing target
        // is left as it is.
        AdelantadoTargets.TryAdd(adelantado.AdelantadoName, VecInt2.None);
    }
    
    // выдает цели для навигации, из Cognitas
    private void UpdateTargets()
    {
        HashSet<VecInt2> targets = [];
        // Builds a grid of points every 8 cells, leaving out the border; for example, with
        // NofCells.X = 40 the loop runs i = 0..3, giving x = 8, 16, 24, 32.
        for (int i=0; i < Terra.NofCells.X/8-1; i++)
        {
            for (int j=0; j < Terra.NofCells.Y/8-1; j++)
            {
                VecInt2 coor = new VecInt2((i + 1)*8, (j + 1)*8);
                if(!CognitaCells.Contains(coor)) 
                    targets.Add(coor);
            }
        }
        // An unknown grid point becomes an ocean candidate when any known cell lies within the 13
        // by 13 square around it (offsets -6 to 6), so targets sit on the edge of explored water.
        List<VecInt2> oceanTargets = targets
            .Where(
                coor =>
                {
                    for (var i = -6; i < 7; i++)
                    {
                        for (var j = -6; j < 7; j++)
                        {
                            VecInt2 check = new (i + coor.X, j + coor.Y);
                            if (Cartograph.IsCognita(check))
                                return true;
                        }
                    }
                    return false;
                })
            .Take(MAX_OCEAN_TARGETS)
            .ToList();

        List<VecInt2> coastalTargets = [];
        foreach (var coor in Cartograph.HorizonCoastals)
            coastalTargets.Add(coor);
            
        // This can include VecInt2.None for names registered without a target.
        List<VecInt2> occupiedTargets = AdelantadoTargets.Values.ToList();

        List<TargetFilterData> allTargets = new ();
        // Coastal candidates come before ocean ones, and clustering keeps the later entry of a
        // close pair, so an ocean candidate near a coastal one wins.
        foreach (var target in coastalTargets)
        {
            if (!occupiedTargets.Contains(target))
                allTargets.Add(new TargetFilterData() { Cell = target, Type = TargetCellTypes.Coastal });
        }
        foreach (var target in oceanTargets)
        {
            if (!occupiedTargets.Contains(target))
                allTargets.Add(new TargetFilterData() { Cell = target, Type = TargetCellTypes.Ocean });
        }
        
        List<TargetFilterData> result             = ClusterizeTargets(allTargets);
        OceanTargets                              = result.Where(t => t.Type == TargetCellTypes.Ocean).Select(t => t.Cell).ToHashSet();
        // CoastalTargets is a public readonly set, so it is cleared and refilled in place and
        // references held by callers stay current; OceanTargets is replaced by a new set instead.
        CoastalTargets.Clear();
        CoastalTargets.UnionWith(result.Where(t => t.Type == TargetCellTypes.Coastal).Select(t => t.Cell).ToHashSet());
    }
    
    // QUEST
    public ContratoData GetContrato(AAdelantado adelantado, VecInt2 targetCell)
    {
        // Overwrites any earlier target for this name, so the next UpdateTargets leaves this cell
        // out of the candidates.
        AdelantadoTargets[adelantado.AdelantadoName] = targetCell;
        
        // The known cells are copied, so the contract keeps the snapshot from when it was issued
        // even after later voyages add cells.
        ContratoData result = new()
        {
            ContratoType       = ContratoTypes.Exploracion,
            Level              = 0,
            CasaCognitaCells   = new HashSet<VecInt2>(CognitaCells),
            TargetCell         = targetCell
        };
        return result;
    }

    /// <summary>
    /// No target is set, so TargetCell keeps the ContratoData default of VecInt2.None.
    /// </summary>
    public ContratoData GetContratoGraduito(AAdelantado adelantado)
    {
        ContratoData result = new()
        {
            ContratoType       = ContratoTypes.Graduito,
            Level              = 0,
            CasaCognitaCells   = new HashSet<VecInt2>(CognitaCells),
        };
        return result;
    }
    
    /// <summary>
    /// Returns the live sets; the ocean set is replaced on each update, so a held ocean reference
    /// goes stale while the coastal one follows.
    /// </summary>
    public     (HashSet<VecInt2>, HashSet<VecInt2>) GetTargets() => (CoastalTargets, OceanTargets);
    
    /// <summary>
    /// Thinning only runs above MIN_TARGETS_COUNT candidates; otherwise the input list is returned
    /// as is. Each entry is rejected when any later entry is closer than MIN_TARGETS_DISTANCE, so
    /// only the last of a close run survives. For example, with A(0,0), B(2,0), C(10,0): A falls to
    /// B at distance 2, and B and C remain.
    /// </summary>
    private List<TargetFilterData> ClusterizeTargets(List<TargetFilterData> allTargets)
    {
        List<TargetFilterData> result = [];
        if (allTargets.Count > MIN_TARGETS_COUNT)
        {
            // This empties the ocean set that is still in place, before UpdateTargets assigns the
            // new one.
            OceanTargets.Clear();
            for (int i = 0; i < allTargets.Count; i++)
            {
                var   isRejected = false;
                for (int j = i + 1; j < allTargets.Count; j++)
                {
                    if (VecInt2.Distance(allTargets[i].Cell, allTargets[j].Cell) < MIN_TARGETS_DISTANCE) // Clusterizing
                    {
                        isRejected = true;
                        break;
                    }
                }

                if (!isRejected)
                {
                    result.Add(allTargets[i]);
                }
            }
        }
        else
        {
            result = allTargets;
        }

        return result;
    }
    
    //--- target data
    private class TargetFilterData
    {
        public VecInt2          Cell;
        public TargetCellTypes  Type;
    }
    
    private enum TargetCellTypes
    {
        Coastal,
        Ocean,
    }
}
