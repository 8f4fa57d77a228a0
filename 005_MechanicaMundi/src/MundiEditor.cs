/*
 * Builds a map's political content directly into a MundiData: realm villages from seed cells,
 * native domains and their villages, landing places at bay seeds, and goods sources bound to
 * nearby settlements. CreatesNatives rebuilds all native content from scratch: it strips
 * native-type settlements, then places island natives, then flood-fills continental domains from
 * each land's seeds, then adds bays. Later settlements avoid ports taken earlier through
 * GetAllPorts, so call order decides which coastal cells become ports. Name sets are shuffled into
 * queues and consumed one per item, so each set needs at least as many names as items, or Dequeue
 * throws.
 */
using System.Numerics;
using HexTerra;
using Utils;

namespace MechanicaMundi;

/// <summary>
/// Edits MundiData in place for map creation; heightmap is indexed by pixel position, the same space
/// as CellCenter.
/// </summary>
public class MundiEditor{
    private readonly Terra Terra;
    private readonly float[,] Heightmap;

    private readonly MundiData _mundiData;
    private List<LandData> LandsData => _mundiData.LandsData;
    private HashSet<SettlementData> SettlementsData => _mundiData.SettlementsData;
    private HashSet<RealmData> RealmsData => _mundiData.RealmsData;
    private HashSet<NativeData> NativesData => _mundiData.NativesData;

    public MundiEditor(MundiData mundiData, Terra terra, float[,] heightmap){
        _mundiData = mundiData;
        Terra = terra;
        Heightmap = heightmap;
    }

    /// <summary>
    /// Records the realm, then makes one village for each seed inside its Domains and ignores the
    /// other seeds. A name is dequeued for each such seed even when the village is then dropped for
    /// lacking a coastal neighbour.
    /// </summary>
    public void AddRealm(HashSet<VecInt2> settlSeeds, RealmData realmData, HashSet<string> settlNames, int radius){
        RealmsData.Add(realmData);
        var _settlNames = ListUtils.ShuffleHashSetToQueue(settlNames);
        foreach(var cell in settlSeeds){
            if( realmData.Domains.Contains(cell)) CreateRealmSettlement(cell, _settlNames.Dequeue(), realmData.RealmName);
        }
    }
    /// <summary>
    /// A shore cell needs a coastal neighbour for its port, or no settlement is made; unlike
    /// CreateSettlement, neighbours already used as ports are not excluded. An inland cell gets the
    /// cell centre and no port.
    /// </summary>
    private void CreateRealmSettlement(VecInt2 cell, string name, string nationName){
        var port = VecInt2.None;
        var locusPosition = Terra.CellCenter(cell);
        if(Terra.Region(cell) == Regions.Shore){
            List<VecInt2> coastalNeighbours = [];
            foreach(var neighbour in Terra.GetNeighbours(cell)){
                var neighbourRegion = Terra.Region(neighbour);
                if(neighbourRegion == Regions.Coastal) coastalNeighbours.Add(neighbour);
            }
            if(coastalNeighbours.Count > 0){
                port = ListUtils.GetRandomItem(coastalNeighbours);
                CalcShoreSettlPositions(cell, port, ref locusPosition);
            }
            else return;
        }
        var settlData = new SettlementData(){
            NationName = nationName,
            SettlName = name,
            NationType = NationTypes.Realm,
            SettlType = SettlTypes.Village,
            Coor = cell,
            LocusPosition = locusPosition,
            PortolanPosition = locusPosition,
            PortCoor = port,
            LocusScale = 0.3f,
        };
        SettlementsData.Add(settlData);

    }

    /// <summary>
    /// Only the first realm with this name is removed, together with every settlement whose
    /// NationName matches it. The settlements are iterated over a copy so they can be removed, and
    /// returning right after RealmsData.Remove ends the loop over that set.
    /// </summary>
    public void DeleteRealm(string realmName){
        foreach (var realm in RealmsData){
            if(realm.RealmName == realmName){
                foreach (var settlData in new HashSet<SettlementData>(SettlementsData)){
                    if(settlData.NationName == realmName) SettlementsData.Remove(settlData);
                }
                RealmsData.Remove(realm);
                return;
            }
        }
    }

    public void CreatesNatives(HashSet<VecInt2> lockedArea, HashSet<VecInt2> settlSeeds, HashSet<string> nativeNames, HashSet<VecInt2> baySeeds, HashSet<string> bayNameList){
        var _nativeNames = ListUtils.ShuffleHashSetToQueue(nativeNames);

        // Every native-type settlement is removed, including the landing places made by
        // CreateLandingPlace, so bays are rebuilt too; realm settlements are kept.
        NativesData.Clear();

        HashSet<SettlementData> nativeSettlData = [];
        foreach ( var settlementData in SettlementsData){
            if(settlementData.NationType == NationTypes.Native) nativeSettlData.Add(settlementData);
        }
        SettlementsData.ExceptWith(nativeSettlData);


        
        CreateIslandsNatives(lockedArea, settlSeeds, _nativeNames);
        foreach(var landData in LandsData){
            HashSet<LandTypes> hashSet = [LandTypes.LandWhite, LandTypes.LandNative];
            if(hashSet.Contains(landData.LandType)){
                CreateContinentalNatives(lockedArea, landData, settlSeeds, _nativeNames);
            }
        }

        CreateBays(baySeeds, bayNameList);
    }

    /// <summary>
    /// Each island with any cell outside lockedArea and the realms becomes exactly one native
    /// domain.
    /// </summary>
    private void CreateIslandsNatives(HashSet<VecInt2> lockedArea, HashSet<VecInt2> settlSeeds, Queue<string> _nativeNames){
        var realmCells = GetAllRealmsCells();
        foreach(var landData in LandsData){
            HashSet<LandTypes> hashSet = [LandTypes.Island1, LandTypes.Island2];
            if(hashSet.Contains(landData.LandType)){
                HashSet<VecInt2> cells = [];
                // The cells are copied into a new set so the ExceptWith calls below do not alter
                // Terra's LandMassesCells.
                foreach(var cell in Terra.LandMassesCells[landData.LandNum]){
                    cells.Add(cell);
                }
                cells.ExceptWith(lockedArea);
                cells.ExceptWith(realmCells);
                if(cells.Count > 0) AddNative(cells, settlSeeds, _nativeNames);
            } 
        }
    }

    /// <summary>
    /// Grows one domain per native seed in breadth-first rounds. In each round every growing seed
    /// claims the free neighbours of its current frontier, and seeds take turns in index order, so
    /// an earlier seed wins a cell both reach in the same round. Claimed cells leave the free set,
    /// so domains never overlap, and cells no seed reaches stay unassigned. Example: seeds A (index
    /// 0) and B (index 1) lie two cells apart on a line; in round one A takes the cell between
    /// them, and B can grow only away from A.
    /// </summary>
    private void CreateContinentalNatives(HashSet<VecInt2> lockedArea, LandData landData, HashSet<VecInt2> settlSeeds, Queue<string> _nativeNames){
        var nativesSeeds = landData.NativeSeeds;
        var domains = new List<HashSet<VecInt2>>(); 
        var cells = new HashSet<VecInt2>();
        foreach(var cell in Terra.LandMassesCells[landData.LandNum]){
            cells.Add(cell);
        }
        cells.ExceptWith(lockedArea);
        var realmCells = GetAllRealmsCells();
        cells.ExceptWith(realmCells);

        var counters = new Queue<VecInt2>[nativesSeeds.Count];
        var areas = new bool[nativesSeeds.Count];
        for(var x = 0; x < nativesSeeds.Count; x++){
            // A seed starts its domain even if it lies in lockedArea or a realm, because only
            // neighbours are checked against the filtered set.
            domains.Add([nativesSeeds[x]]);
            counters[x] = new Queue<VecInt2>();
            counters[x].Enqueue(nativesSeeds[x]);
            cells.Remove(nativesSeeds[x]);            
            areas[x] = true;
        }

        var go = true;
        while(go){
            go = false;
            for(var x = 0; x < nativesSeeds.Count; x++){
                if(!areas[x] || counters[x].Count == 0) continue;
                // Only the frontier present at the start of the round is expanded; cells enqueued
                // now wait for the next round.
                var c = counters[x].Count;
                var isCellAdded = false;
                for (var t = 0; t < c; t++){
                    var cell = counters[x].Dequeue();
                    foreach(var neighb in Terra.GetNeighbours(cell)){
                        if(cells.Contains(neighb)){
                            domains[x].Add(neighb);
                            counters[x].Enqueue(neighb);
                            cells.Remove(neighb);
                            isCellAdded = true;
                            go = true;
                        }
                    }
                }
                // A seed whose ring added nothing stops growing, and the outer loop ends once a
                // full round adds no cell to any domain.
                if(!isCellAdded) areas[x] = false;
            }
        }

        foreach(var dom in domains){
            if(domains.Count > 0) AddNative(dom, settlSeeds, _nativeNames);    
        }
    }

    /// <summary>
    /// Aggression and trading are random in [0, 1). Each settlement seed inside the domain becomes
    /// a village named after the native plus a counter starting at 1; the counter advances even
    /// when CreateSettlement drops the village, so numbers can skip.
    /// </summary>
    private void AddNative(HashSet<VecInt2> domain, HashSet<VecInt2> settlSeeds, Queue<string> _nativesNames){
        Random random = new();
        var nativeName = _nativesNames.Dequeue();
        var nativeData = new NativeData(){
            NativeName = nativeName,
            Aggression = (float)random.NextDouble(),
            Trading = (float)random.NextDouble(),
            Domains = [.. domain]
        };
        NativesData.Add(nativeData);

        var count = 1;
        foreach (var seed in settlSeeds){
            if(domain.Contains(seed)){
                CreateSettlement(NationTypes.Native, SettlTypes.Village, seed, nativeName + count.ToString(), nativeName);
                count++;
            }
        }
    }

    private void CreateBays(HashSet<VecInt2> baySeeds, HashSet<string> bayNameList){
        var _bayNames = ListUtils.ShuffleHashSetToQueue(bayNameList);
        foreach(var cell in baySeeds) CreateLandingPlace(cell, _bayNames.Dequeue());
    }


    /// <summary>
    /// Ports already held by any settlement are excluded, so the new settlement does not reuse an
    /// existing port cell; a shore cell with no free coastal neighbour gets no settlement.
    /// </summary>
    private void CreateSettlement(NationTypes nationType, SettlTypes settlTypes, VecInt2 cell, string name, string nationName){
        var havenSeeds = GetAllPorts();
        var supply = SettlSupplies.Full;
        var port = VecInt2.None;
        var locusPosition = Terra.CellCenter(cell);
        if(Terra.Region(cell) == Regions.Shore){
            List<VecInt2> coastalNeighbours = [];
            foreach(var neighbour in Terra.GetNeighbours(cell)){
                var neighbourRegion = Terra.Region(neighbour);
                if(neighbourRegion == Regions.Coastal && !havenSeeds.Contains(neighbour)) coastalNeighbours.Add(neighbour);
            }
            if(coastalNeighbours.Count > 0){
                port = ListUtils.GetRandomItem(coastalNeighbours);
                CalcShoreSettlPositions( cell, port, ref locusPosition);
            }
            else return;
        }
        var settlData = new SettlementData(){
            NationName = nationName,
            SettlName = name,
            NationType = nationType,
            SettlType = settlTypes,
            Coor = cell,
            LocusPosition = locusPosition,
            PortolanPosition = locusPosition,
            PortCoor = port,
            LocusScale = 0.3f,
        };
        SettlementsData.Add(settlData);
    }
    
    /// <summary>
    /// Needs a free coastal neighbour whatever the cell's region, or nothing is added. Landing
    /// places have no nation but are typed Native, so CreatesNatives clears them along with native
    /// villages.
    /// </summary>
    private void CreateLandingPlace(VecInt2 cell, string name){
        var havenSeeds = GetAllPorts();
        var havenCell = VecInt2.None;
        var locusPosition = Terra.CellCenter(cell);
        
        List<VecInt2> coastalNeighbours = [];
        foreach(var neighbour in Terra.GetNeighbours(cell)){
            var neighbourRegion = Terra.Region(neighbour);
            if(neighbourRegion == Regions.Coastal && !havenSeeds.Contains(neighbour)) coastalNeighbours.Add(neighbour);
        }
        if(coastalNeighbours.Count > 0){
            havenCell = ListUtils.GetRandomItem(coastalNeighbours);
            CalcShoreSettlPositions(cell, havenCell, ref locusPosition);
        }
        else return;

        var landingData = new SettlementData(){
            NationName = "No nation",
            SettlName = name,
            NationType = NationTypes.Native,
            SettlType = SettlTypes.LandingPlace,
            Coor = cell,
            LocusPosition = locusPosition,
            PortolanPosition = locusPosition,
            PortCoor = havenCell,
            LocusScale = 0.3f,
        };
        SettlementsData.Add(landingData);
    }

    /// <summary>
    /// Places the settlement marker between the cell centre and its port. safeArea is half the
    /// vector between the two centres, and by default the marker sits two thirds of safeArea from
    /// the centre. The path is then sampled at 12 points from the centre, and at the first sample
    /// whose heightmap value is below 0.5 the marker is pulled back by a third of safeArea.
    /// Example: centre (100,100), port centre (120,100): safeArea (10,0), default (106.7,100); if
    /// the first low sample is i = 6 at x = 105, the marker goes to (101.7,100).
    /// </summary>
    private void CalcShoreSettlPositions(VecInt2 coor, VecInt2 coastalCoor, ref Vector2 locusPosition){

        var position = Terra.CellCenter(coor);

        var coastalStep = Terra.CellCenter(coastalCoor);
        var safeArea = 0.5f * ( coastalStep - position );
        locusPosition = position + (1f / 1.5f) * safeArea;

        var steps = 12;
        for(var i = 0; i < steps; i++){
            var step = position + (float)i / steps * safeArea;
            // Sample positions are truncated to pixel indices, which must fall inside Heightmap.
            if(Heightmap[(int)step.X, (int)step.Y] < 0.5f){
                locusPosition = step - safeArea / 3f;                
                return;
            }
        }
    }

    private HashSet<VecInt2> GetAllPorts (){
        HashSet<VecInt2> haven= [];
        foreach(var settlement in SettlementsData){
            if(settlement.PortCoor != VecInt2.None) haven.Add(settlement.PortCoor);
        }
        return haven;
    }
    private HashSet<VecInt2> GetAllRealmsCells(){
        HashSet<VecInt2> cells = [];
        foreach(var realm in RealmsData) cells.UnionWith(realm.Domains);
        return cells;
    }

    public HashSet<VecInt2> GetAllGoodsSourceCells(){
        HashSet<VecInt2> hashset = [];
        foreach(var landData in LandsData){
            foreach(var goodsSourceData in landData.GoodsSourcesData){
                hashset.Add(goodsSourceData.Coor);
            }
        }
        return hashset;
    }

    /// <summary>
    /// Adds the source to the land that contains coor unless a source already sits there, in which
    /// case nothing changes. Once it is added, every settlement whose cell is in cellsInRange, of
    /// any nation type, is bound to this source in place of its previous one.
    /// </summary>
    public void AddGoodsSource(GoodsTypes goodsType, VecInt2 coor, HashSet<VecInt2> cellsInRange){
        var sourceData = new GoodsSourceData(){
            Coor = coor,
            GoodsType = goodsType,
        };
        foreach(var land in _mundiData.LandsData){
            if(land.LandNum == Terra.LandNum(coor)){
                var goodsSourcesData = land.GoodsSourcesData;
                if(goodsSourcesData.Any(x => x.Coor == sourceData.Coor)) continue;
                land.GoodsSourcesData.Add(sourceData);
                
                foreach(var settlData in SettlementsData){
                    if(cellsInRange.Contains(settlData.Coor)){
                        settlData.SettlGoodsData.SourceCoor = coor;
                        settlData.SettlGoodsData.GoodsType = goodsType;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the first source at coor from its land, then resets the goods data of every
    /// settlement bound to that cell.
    /// </summary>
    public void DeleteSourceGoods(VecInt2 coor){
        foreach(var land in _mundiData.LandsData){
            if(land.LandNum == Terra.LandNum(coor)){
                var goodsSourcesData = land.GoodsSourcesData;
                for (var i = 0; i < goodsSourcesData.Count; i++){
                    if(goodsSourcesData[i].Coor == coor){
                        goodsSourcesData.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        foreach(var settlData in SettlementsData){
            if(settlData.SettlGoodsData.SourceCoor == coor){
                settlData.SettlGoodsData = new();
            }
        }                
    }

    /// <summary>
    /// Clears every land's sources but resets goods data only on native-type settlements, landing
    /// places included; realm settlements keep theirs.
    /// </summary>
    public void RemoveAllGoods(){
        foreach(var land in _mundiData.LandsData) land.GoodsSourcesData.Clear();

         foreach(var settlData in SettlementsData){
            if(settlData.NationType == NationTypes.Native){
                settlData.SettlGoodsData = new();
            }
         }   
    }

}
