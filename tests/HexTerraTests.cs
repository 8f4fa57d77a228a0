/*
 * Checks the hex map on small all-ocean grids: neighbours, rings, courses and point lookup, the
 * editor's recomputed regions, shore levels and land masses, and a JSON round trip of the terrain
 * data.
 */
using HexTerra;
using Utils;
using Xunit;

namespace Tests;

public class HexTerraTests
{
    /// <summary>
    /// With the defaults the map is 240 by 180 pixels for 12 by 10 cells, with the equator at 90;
    /// the cell list starts empty, so Terra fills it with ocean.
    /// </summary>
    internal static Terra OceanTerra(int x = 12, int y = 10) =>
        new(new TerraData { MapData = new MapData { MapSize = new VecInt2(x * 20, (y - 1) * 20), NofCells = new VecInt2(x, y), Equator = (y - 1) * 10 } });

    [Fact]
    public void HexGeometryFindsNeighboursRingsAndCourses()
    {
        var terra = OceanTerra();
        var c = new VecInt2(4, 4);
        // The two cells show both row offsets: around (4, 4) the cells above and below lie at X 3
        // and 4, while around (5, 5) they lie at X 5 and 6.
        Assert.Equal(new HashSet<VecInt2> { new(4, 3), new(5, 4), new(4, 5), new(3, 5), new(3, 4), new(3, 3) }, terra.GetNeighbours(c));
        Assert.Equal(new HashSet<VecInt2> { new(6, 4), new(6, 5), new(6, 6), new(5, 6), new(4, 5), new(5, 4) }, terra.GetNeighbours(new VecInt2(5, 5)));
        Assert.Equal(2, terra.GetNeighbours(new VecInt2(0, 0)).Count);
        // Range 2 holds 1 + 6 + 12 = 19 cells; the ring holds only the outer 12.
        Assert.Equal(19, terra.CellsInRange(c, 2).Count);
        Assert.Equal(12, terra.CellsOnRing(c, 2).Count);
        Assert.Equal(Dirs.SW, terra.DirToNeighbour(c, new VecInt2(3, 5)));
        Assert.Equal(210, terra.CourseFromDir(Dirs.SW));
        Assert.Equal(new VecInt2(5, 5), terra.CoorFromPoint(terra.CellCenter(new VecInt2(5, 5))));
        Assert.Equal(VecInt2.None, terra.CoorFromPoint(new System.Numerics.Vector2(-50, 10)));
        Assert.Equal(20 * terra.GetMilesInPixel(terra.CellCenter(c)).X, terra.MilesToNeibour(c, new VecInt2(5, 4)), 3);

        // Setting NofCells resizes the cells to the map: 240 / 24 = 10 wide and 180 / (19 - 1) =
        // 10 high.
        var map = new HexMap(new MapData { MapSize = new VecInt2(240, 180), NofCells = new VecInt2(12, 10), Equator = 90 });
        map.NofCells = new VecInt2(24, 19);
        Assert.Equal(new System.Numerics.Vector2(10, 10), map.CellSize);
        // X is 20 * 10 plus half a cell, 5; Y is 15 * 10.
        Assert.Equal(new System.Numerics.Vector2(205, 150), map.CellCenter(20, 15));
        Assert.Equal(new VecInt2(20, 15), map.CoorFromPoint(new System.Numerics.Vector2(205, 150)));
    }

    [Fact]
    public void EditorRecomputesRegionsShoreLevelsAndLandMasses()
    {
        var terra = OceanTerra();
        var editor = new TerraEditor(terra);
        // A 5 by 5 block of land over 3..7, plus a lone cell at (10, 7), so the editor finds two
        // masses.
        for (int i = 3; i < 8; i++)
            for (int j = 3; j < 8; j++) editor.UpdateRegion(new VecInt2(i, j), Regions.Land);
        editor.UpdateRegion(new VecInt2(10, 7), Regions.Land);
        editor.RecalcRegions();

        // The first column is Border. The block's edge cell is Shore, the water beside it Coastal,
        // and water further off stays Ocean.
        Assert.Equal(Regions.Border, terra.Region(new VecInt2(0, 4)));
        Assert.Equal(Regions.Shore, terra.Region(new VecInt2(3, 3)));
        Assert.Equal(Regions.Coastal, terra.Region(new VecInt2(2, 3)));
        Assert.Equal(Regions.Ocean, terra.Region(new VecInt2(1, 5)));
        Assert.Equal(Regions.Land, terra.Region(new VecInt2(5, 5)));
        Assert.Equal([Terrains.Plain, Terrains.Plain], new[] { new VecInt2(3, 3), new VecInt2(5, 5) }.Select(terra.Terrain));
        // Shore level rises by one per step inward, from the block's edge at X 3 to its centre at
        // X 5.
        Assert.Equal([1, 2, 3], new[] { new VecInt2(3, 5), new VecInt2(4, 5), new VecInt2(5, 5) }.Select(terra.ShoreLevel));
        Assert.Equal(new Dictionary<int, LandTypes> { [1] = LandTypes.SmallContinent, [2] = LandTypes.Island }, terra.LandMassesTypes);
        Assert.Equal(25, terra.GetLandCells(1).Count());
        Assert.Equal(2, terra.LandNum(new VecInt2(10, 7)));
        Assert.Empty(terra.GetLandCells(3));

        // Setting a cell back to ocean resets its terrain to Sea without RecalcRegions.
        editor.UpdateRegion(new VecInt2(5, 5), Regions.Ocean);
        Assert.Equal(Terrains.Sea, terra.Terrain(new VecInt2(5, 5)));
    }

    [Fact]
    public void TerraDataRoundTripsThroughJson()
    {
        var terra = OceanTerra();
        var editor = new TerraEditor(terra);
        editor.UpdateRegion(new VecInt2(5, 5), Regions.Land);
        editor.RecalcRegions();
        var sprite = new TerrainSpriteData { Terrain = Terrains.Hills, TextureName = "ridge2", Position = new(7, 9), Scale = 0.5f };
        editor.AddTerrainSprite(new VecInt2(5, 5), sprite);

        // Land-mass cells are not serialized; the new Terra rebuilds them from the land numbers.
        var back = new Terra(JsonUtils.Deserialize<TerraData>(JsonUtils.Serialize(terra.Data))!);

        Assert.Equal(terra.IterateCells().Select(c => (c.Coor, c.Region, c.Terrain, c.ShoreLevel, c.LandNum)),
            back.IterateCells().Select(c => (c.Coor, c.Region, c.Terrain, c.ShoreLevel, c.LandNum)));
        Assert.Equal(LandTypes.Island, back.LandMassesTypes[1]);
        Assert.Equal([new VecInt2(5, 5)], back.GetLandCells(1));
        var s = Assert.Single(back.GetTerrainSprites(new VecInt2(5, 5)));
        Assert.Equal((Terrains.Hills, "ridge2", new System.Numerics.Vector2(7, 9), 0.5f), (s.Terrain, s.TextureName, s.Position, s.Scale));
        editor.DeleteTerrainSprite(sprite, new VecInt2(5, 5));
        Assert.Empty(terra.GetTerrainSprites(new VecInt2(5, 5)));
    }
}
