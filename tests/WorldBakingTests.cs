/*
 * Tests the world-baking generators: seeded wind and domain noise, land-mass detection, placement
 * of settlement, bay, native and legend seeds, goods sources, and MundiEditor's settlements with
 * their ports. The seed, goods and editor tests use the shipped Caribe terrain loaded from disk,
 * with land kinds chosen per test. The other map tests use small ocean maps edited with
 * TerraEditor, calling RecalcRegions after the region edits and before land numbers are read.
 */
using HexTerra;
using MechanicaMundi;
using Utils;
using Xunit;

namespace Tests;

public class WorldBakingTests
{
    /// <summary>
    /// Samples 60 points along the line x = 6i, y = 5i of a 400x300 wind generator and flattens
    /// each wind to its course followed by its type. Even indexes are therefore courses and odd
    /// indexes types.
    /// </summary>
    private static float[] Winds(int courseSeed, int powerSeed)
    {
        var gen = new WindsGen(new VecInt2(400, 300));
        gen.UpdateCourseNoise(courseSeed, 0.01f);
        gen.UpdatePowerNoise(powerSeed, 0.01f);
        return Enumerable.Range(0, 60).SelectMany(i => { var w = gen.GetWind(i * 6, i * 5)!; return new[] { w.Course, (float)w.WindType }; }).ToArray();
    }

    [Fact]
    public void WindsGenGivesSeededVaryingWinds()
    {
        var winds = Winds(7, 8);
        // The same seeds give the same winds and changing either seed changes them. More than 30
        // distinct courses among 60 shows variation, and every course lies in -180..180. The point
        // x = 400 lies outside a 400-wide map and yields null.
        Assert.Equal(winds, Winds(7, 8));
        Assert.NotEqual(winds, Winds(9, 8));
        Assert.NotEqual(winds, Winds(7, 9));
        Assert.True(winds.Where((_, i) => i % 2 == 0).Distinct().Count() > 30);
        Assert.All(winds.Where((_, i) => i % 2 == 0), c => Assert.InRange(c, -180, 180));
        Assert.Null(new WindsGen(new VecInt2(400, 300)).GetWind(400, 0));

        // A 128x92 grid at 8-unit steps covers the 1024x736 map. Every WindType must occur, and
        // the largest course magnitude must reach at least 150.
        var gen = new WindsGen(new VecInt2(1024, 736));
        gen.UpdateCourseNoise(7, 0.01f);
        gen.UpdatePowerNoise(8, 0.01f);
        var map = Enumerable.Range(0, 128 * 92).Select(i => gen.GetWind(i % 128 * 8, i / 128 * 8)!).ToList();
        Assert.Equal(Enum.GetValues<WindTypes>(), map.Select(w => w.WindType).Distinct().Order());
        Assert.InRange(map.Max(w => Math.Abs(w.Course)), 150, 180);
    }

    private static float[] Domains(int seed)
    {
        var gen = new DomainsGen();
        gen.SetSeed(seed);
        // Reads noise on a 20x20 grid spaced 40 units apart.
        return Enumerable.Range(0, 400).Select(i => gen.GetNoise(i % 20 * 40, i / 20 * 40)).ToArray();
    }

    [Fact]
    public void DomainsGenGivesSeededPatchesOfCellValues()
    {
        var domains = Domains(3);
        Assert.Equal(domains, Domains(3));
        Assert.NotEqual(domains, Domains(4));
        // Between 5 and 300 distinct values among 400 samples means values repeat across nearby
        // points yet still vary, all within -1..1.
        Assert.InRange(domains.Distinct().Count(), 5, 300);
        Assert.All(domains, v => Assert.InRange(v, -1, 1));
    }

    [Fact]
    public void MapGraphsFindsOneComponentPerLandMass()
    {
        // Two 5x5 land blocks at x 2..6 and x 9..13, rows 2..6, are separated by water in columns
        // 7 and 8, so they must form two masses.
        var terra = HexTerraTests.OceanTerra(16, 10);
        var editor = new TerraEditor(terra);
        foreach (var x0 in new[] { 2, 9 })
            for (int i = x0; i < x0 + 5; i++)
                for (int j = 2; j < 7; j++) editor.UpdateRegion(new VecInt2(i, j), Regions.Land);
        editor.RecalcRegions();

        var components = new MapGraphs(terra).GetLandComponents();

        // Groups land-region cells by LandNum, and each group must equal one of the components
        // MapGraphs found.
        var inland = terra.IterateCells().Where(c => c.Region == Regions.Land).GroupBy(c => c.LandNum)
            .Select(g => g.Select(c => c.Coor).ToHashSet()).ToList();
        Assert.Equal(2, inland.Count);
        Assert.Equal(2, components.Count);
        Assert.All(inland, mass => Assert.Contains(components, c => c.SetEquals(mass)));
    }

    /// <summary>The shipped world's map, which TerraEditor made, with its lands given the kinds named.</summary>
    private static (Terra, List<LandData>) ShippedMap(LandTypes terraFirma, LandTypes west, LandTypes hispaniola, LandTypes margarita, LandTypes home)
    {
        // Land numbers are read from fixed cells of the shipped map, so the list keeps the
        // parameter order: index 0 is the first kind passed and index 4 the home land.
        var terra = new Terra(JsonUtils.Deserialize<TerraData>(File.ReadAllText(Path.Combine(GameWorld.Root, "MUNDOS/baked_mundos/Caribe/TerraData.otd")))!);
        LandData Land(int x, int y, LandTypes t) => new() { LandNum = terra.LandNum(new VecInt2(x, y)), LandName = $"{x},{y}", LandType = t };
        return (terra, [Land(10, 20, terraFirma), Land(2, 8, west), Land(15, 9, hispaniola), Land(19, 16, margarita), Land(26, 4, home)]);
    }

    private static void AssertSpaced(Terra terra, IEnumerable<VecInt2> seeds, int distance)
    {
        // For every pair of seeds on the same land mass, neither may lie within distance cells of
        // the other. Seeds on different masses are not checked.
        var list = seeds.ToList();
        foreach (var a in list)
            Assert.All(list.Where(b => b != a && terra.LandNum(b) == terra.LandNum(a)), b => Assert.DoesNotContain(b, terra.CellsInRange(a, distance)));
    }

    [Fact]
    public void LandSeedsAreSpacedOnTheLandKindsThatAskForThem()
    {
        var (terra, lands) = ShippedMap(LandTypes.LandNative, LandTypes.Legends, LandTypes.Island1, LandTypes.Island2, LandTypes.LandWhite);
        // All cells of the home land at index 4 are forbidden for settlement and bay seeds.
        var forbidden = terra.GetLandCells(lands[4].LandNum).ToHashSet();

        // Settlement seeds at distance 2 must lie on land outside the forbidden set, and at least
        // one must be on the Island2 land.
        var settl = LandSeedsGen.CalcSettlSeeds(terra, lands, 2, forbidden);
        Assert.All(settl, c => Assert.True(terra.IsLandRegion(c) && !forbidden.Contains(c)));
        Assert.Contains(settl, c => terra.LandNum(c) == lands[3].LandNum);
        AssertSpaced(terra, settl, 2);

        var bays = LandSeedsGen.CalcBaySeeds(terra, lands, 3, forbidden);
        Assert.All(bays, c => Assert.Equal(Regions.Shore, terra.Region(c)));
        AssertSpaced(terra, bays, 3);

        // Native seeds are also written into each land's NativeSeeds. The returned set equals the
        // union of lands 0 and 4, none falls on the Legends land, and each has shore level 3 or
        // more.
        var natives = LandSeedsGen.CalcNativesSeeds(terra, lands, 3, []);
        Assert.NotEmpty(lands[0].NativeSeeds);
        Assert.Equal(natives, lands[0].NativeSeeds.Concat(lands[4].NativeSeeds).ToHashSet());
        Assert.All(natives, c => Assert.True(terra.ShoreLevel(c) >= 3));
        Assert.Empty(lands[1].NativeSeeds);

        // Legend seeds come only from the Legends land and sit at shore level exactly 4.
        var legends = LandSeedsGen.CalcLegendSeeds(terra, lands, 2, []);
        Assert.Equal(legends, lands[1].LegendsSeeds);
        Assert.NotEmpty(legends);
        Assert.All(legends, c => Assert.Equal(4, terra.ShoreLevel(c)));

        // Three land cells on a small ocean map, with land numbers 1 and 2 given the LandNative
        // and Island1 kinds. At distance 3 the only settlement seed expected is (3, 4).
        var isles = HexTerraTests.OceanTerra();
        var editor = new TerraEditor(isles);
        foreach (var c in new VecInt2[] { new(3, 4), new(5, 4), new(6, 4) }) editor.UpdateRegion(c, Regions.Land);
        editor.RecalcRegions();
        var nearIsles = new List<LandData> { new() { LandNum = 1, LandType = LandTypes.LandNative }, new() { LandNum = 2, LandType = LandTypes.Island1 } };
        Assert.Equal([new VecInt2(3, 4)], LandSeedsGen.CalcSettlSeeds(isles, nearIsles, 3, []));
    }

    [Fact]
    public void GoodsGenPlacesOneSourceOnEachContinentAndPearlsAndSpicesOnIslandsAndGivesThemToSettlementsInRange()
    {
        var (terra, lands) = ShippedMap(LandTypes.LandNative, LandTypes.Legends, LandTypes.Island1, LandTypes.Island2, LandTypes.LandWhite);
        var village = new SettlementData { Coor = new VecInt2(19, 16) };
        var far = new SettlementData { Coor = new VecInt2(30, 1) };
        var data = new MundiData { LandsData = lands, SettlementsData = [village, far] };

        // Passes 1 for every goods type.
        new GoodsGen(data, terra).CalcGoods(Enum.GetValues<GoodsTypes>().ToDictionary(g => g, _ => 1));

        // The two continental lands get one source each, of different types from the five listed.
        // Island2 gets pearls, the other two lands get spices, and every source lies on its own
        // land.
        var continental = new[] { lands[0], lands[1] }.Select(l => Assert.Single(l.GoodsSourcesData).GoodsType).ToList();
        Assert.Equal(2, continental.Distinct().Count());
        Assert.All(continental, g => Assert.Contains(g, new[] { GoodsTypes.Gems, GoodsTypes.Gold, GoodsTypes.Silver, GoodsTypes.Ivory, GoodsTypes.Dyewood }));
        Assert.Equal(GoodsTypes.Perl, Assert.Single(lands[3].GoodsSourcesData).GoodsType);
        Assert.All(new[] { lands[2], lands[4] }, l => Assert.Equal(GoodsTypes.Spices, Assert.Single(l.GoodsSourcesData).GoodsType));
        Assert.All(lands, l => Assert.All(l.GoodsSourcesData, s => Assert.Equal(l.LandNum, terra.LandNum(s.Coor))));
        // The settlement at (19, 16) is on the Island2 land and takes its pearl source. The one at
        // (30, 1) gets Provision with VecInt2.None as its source cell.
        Assert.Equal((GoodsTypes.Perl, lands[3].GoodsSourcesData[0].Coor), (village.SettlGoodsData.GoodsType, village.SettlGoodsData.SourceCoor));
        Assert.Equal((GoodsTypes.Provision, VecInt2.None), (far.SettlGoodsData.GoodsType, far.SettlGoodsData.SourceCoor));
    }

    [Fact]
    public void MundiEditorPlacesARealmNativesLandingPlacesAndGoodsWithPorts()
    {
        var (terra, lands) = ShippedMap(LandTypes.LandNative, LandTypes.Legends, LandTypes.Island1, LandTypes.Island2, LandTypes.LandWhite);
        // Two native seeds are set by hand on the continental land.
        lands[0].NativeSeeds = [new VecInt2(8, 21), new VecInt2(20, 21)];
        var data = new MundiData { LandsData = lands };
        var editor = new MundiEditor(data, terra, new float[terra.MapSize.X, terra.MapSize.Y]);
        var hispaniola = terra.GetLandCells(lands[2].LandNum).ToHashSet();
        var realmSeeds = new HashSet<VecInt2> { new(15, 11), new(15, 9), new(3, 9) };

        editor.AddRealm(realmSeeds, new RealmData { RealmName = "Taino", Domains = hispaniola }, ["Xaragua", "Magua", "Marien"], 2);
        var settlSeeds = new HashSet<VecInt2> { new(19, 16), new(8, 21), new(20, 19), new(2, 8) };
        editor.CreatesNatives([], settlSeeds, ["A", "B", "C", "D", "E"], [new VecInt2(22, 19)], ["Bay"]);
        editor.AddGoodsSource(GoodsTypes.Perl, new VecInt2(19, 16), terra.CellsInRange(new VecInt2(19, 16), 1));

        // Of the three realm seeds, only two realm settlements are expected. The one at (15, 11)
        // must get a port on a neighbouring cell, while the one at (15, 9) gets none.
        var realm = data.SettlementsData.Where(s => s.NationType == NationTypes.Realm).ToList();
        Assert.Equal(2, realm.Count);
        Assert.Contains(realm.Single(s => s.Coor == new VecInt2(15, 11)).PortCoor, terra.GetNeighbours(new VecInt2(15, 11)));
        Assert.Equal(VecInt2.None, realm.Single(s => s.Coor == new VecInt2(15, 9)).PortCoor);
        // one tribe on the island outside the realm and one for each native seed of the continent
        Assert.Equal(3, data.NativesData.Count);
        var villages = data.SettlementsData.Where(s => s.SettlType == SettlTypes.Village && s.NationType == NationTypes.Native).ToList();
        Assert.Equal(3, villages.Count);
        // Shore villages must have their port on a coastal cell, the landing place's port
        // neighbours (22, 19), and no two settlements may share a port cell.
        Assert.All(villages.Where(v => terra.Region(v.Coor) == Regions.Shore), v => Assert.Equal(Regions.Coastal, terra.Region(v.PortCoor)));
        var bay = Assert.Single(data.SettlementsData, s => s.SettlType == SettlTypes.LandingPlace);
        Assert.Contains(bay.PortCoor, terra.GetNeighbours(new VecInt2(22, 19)));
        var ports = data.SettlementsData.Where(s => s.PortCoor != VecInt2.None).Select(s => s.PortCoor).ToList();
        Assert.Equal(ports.Count, ports.Distinct().Count());
        // AddGoodsSource records the pearl source on its land and links the village on that cell
        // to it. The editor then reports exactly that one source cell.
        Assert.Equal(new VecInt2(19, 16), Assert.Single(lands[3].GoodsSourcesData).Coor);
        Assert.Equal((GoodsTypes.Perl, new VecInt2(19, 16)), villages.Where(v => v.Coor == new VecInt2(19, 16)).Select(v => (v.SettlGoodsData.GoodsType, v.SettlGoodsData.SourceCoor)).Single());
        Assert.Equal(new HashSet<VecInt2> { new(19, 16) }, editor.GetAllGoodsSourceCells());
    }
}
