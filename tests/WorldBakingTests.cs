using HexTerra;
using MechanicaMundi;
using Utils;
using Xunit;

namespace Tests;

public class WorldBakingTests
{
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
    Assert.Equal(winds, Winds(7, 8));
    Assert.NotEqual(winds, Winds(9, 8));
    Assert.NotEqual(winds, Winds(7, 9));
    Assert.True(winds.Where((_, i) => i % 2 == 0).Distinct().Count() > 30);
    Assert.All(winds.Where((_, i) => i % 2 == 0), c => Assert.InRange(c, -180, 180));
    Assert.Null(new WindsGen(new VecInt2(400, 300)).GetWind(400, 0));
  }

  private static float[] Domains(int seed)
  {
    var gen = new DomainsGen();
    gen.SetSeed(seed);
    return Enumerable.Range(0, 400).Select(i => gen.GetNoise(i % 20 * 40, i / 20 * 40)).ToArray();
  }

  [Fact]
  public void DomainsGenGivesSeededPatchesOfCellValues()
  {
    var domains = Domains(3);
    Assert.Equal(domains, Domains(3));
    Assert.NotEqual(domains, Domains(4));
    Assert.InRange(domains.Distinct().Count(), 5, 300);
    Assert.All(domains, v => Assert.InRange(v, -1, 1));
  }

  [Fact]
  public void MapGraphsFindsOneComponentPerLandMass()
  {
    var terra = HexTerraTests.OceanTerra(16, 10);
    var editor = new TerraEditor(terra);
    foreach (var x0 in new[] { 2, 9 })
      for (int i = x0; i < x0 + 5; i++)
        for (int j = 2; j < 7; j++) editor.UpdateRegion(new VecInt2(i, j), Regions.Land);
    editor.RecalcRegions();

    var components = new MapGraphs(terra).GetLandComponents();

    var inland = terra.IterateCells().Where(c => c.Region == Regions.Land).GroupBy(c => c.LandNum)
      .Select(g => g.Select(c => c.Coor).ToHashSet()).ToList();
    Assert.Equal(2, inland.Count);
    Assert.Equal(2, components.Count);
    Assert.All(inland, mass => Assert.Contains(components, c => c.SetEquals(mass)));
  }
}
