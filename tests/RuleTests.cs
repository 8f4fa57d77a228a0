/*
 * Checks game rules on worlds built by GameWorld.NewGame: sailing into the wind, port access,
 * calm-zone modifiers, discovery scoring, rejected world files and config lookups. Most tests
 * start a fresh game, drive the player's fleet with LeavePort, SetCourse and RunHours, then
 * inspect fleet state, modifiers or the player's records. The zone and discovery tests call the
 * rule objects directly instead of running time, so each step's effect can be checked on its own.
 * The loading test rewrites the baked world file on disk and expects GameWorld.Load to refuse it.
 */
using MechanicaMundi;
using Utils;
using Xunit;

namespace Tests;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SailingIntoTheWindIsSlowAndTiresTheCrew()
    {
        // After a day on course 50 the fleet is expected to be sailing into the wind: the flag is
        // set, the named modifier is active, enthusiasm has dropped below 100 and speed is under
        // the polar mean.
        var game = GameWorld.NewGame(out _);
        var fleet = game.Mundi.Player.Fleet;
        fleet.LeavePort();
        fleet.SetCourse(50);
        game.RunHours(24);

        Assert.True(fleet.InLeventik);
        Assert.Contains(fleet.ActiveModifiers, m => m.ModifierName == "Leventik");
        Assert.True(fleet.Quartermaster.Enthusiasm < 100);
        Assert.True(fleet.Speed < fleet.MeanPolarSpeed);

        var rosa = game.Mundi.RosaVentorum;
        var cell = new VecInt2(20, 11);
        // The reads go steady, drifted, drifted, steady, so the asserts show that repeated reads
        // for one cell return the same course rather than drawing a new wind on each call.
        float steady = rosa.GetSteadyWind(cell).Course;
        float drifted = rosa.GetCellWind(cell, true).Course;
        Assert.Equal(drifted, rosa.GetCellWind(cell, true).Course);
        Assert.Equal(steady, rosa.GetSteadyWind(cell).Course);

        // Both cells with first index 0 hold course 350 and both with first index 1 hold 20, over
        // a 100x100 area. Sampling the middle point (50, 50) must give 5, the mean taken across
        // the 0/360 wrap: 350 counts as -10, and (-10 + 20) / 2 = 5, not 185.
        var data = new WindMatrixData { WindDatas = new WindData[2, 2] };
        data.WindDatas[0, 0] = data.WindDatas[0, 1] = new WindData { Course = 350, WindType = WindTypes.Breeze };
        data.WindDatas[1, 0] = data.WindDatas[1, 1] = new WindData { Course = 20, WindType = WindTypes.Breeze };
        Assert.Equal(5, new WindMatrix(data, new VecInt2(100, 100)).GetSteadyWind(new System.Numerics.Vector2(50, 50)).Course, 3);
    }

    [Fact]
    public void FleetHasABaySettlementOnlyOnAPortCell()
    {
        var game = GameWorld.NewGame(out _);
        var fleet = game.Mundi.Player.Fleet;
        Assert.Equal("Лас-Пальмас", fleet.BaySettlement.SettlName);
        fleet.LeavePort();
        Assert.Null(game.Mundi.Player.CurrentPort);
        // A day on course -130 takes the fleet off the port cell. There the bay lookup fails, and
        // both BaySettlement and EnterPort throw InvalidOperationException instead of returning a
        // value.
        fleet.SetCourse(-130);
        game.RunHours(24);

        Assert.False(fleet.Navigator.TryGetBaySettlement(fleet.Coor, out _));
        Assert.Throws<InvalidOperationException>(() => fleet.BaySettlement);
        Assert.Throws<InvalidOperationException>(fleet.EnterPort);
    }

    [Fact]
    public void ZoneTellsTheFleetAndChargesEachFleetByTheAreaItIsIn()
    {
        var game = GameWorld.NewGame(out _);
        var calm = game.Mundi.ZoneRector.Zones.Single(z => z.ZoneType == ZoneTypes.Calm);
        var cfg = Configs.GetZoneCfg(ZoneTypes.Calm);
        var player = game.Mundi.Player.Fleet;
        var bot = game.Mundi.Adelantados.OfType<BotAdel>().Single().Fleet;
        var told = new List<string>();
        player.OnZoneEnter += z => told.Add($"entered {z.ZoneName}");
        player.OnZoneLeft += z => told.Add($"left {z.ZoneName}");
        // Local helper that puts a fleet on a cell, lets the calm zone re-check it and runs one
        // quartermaster hour. It returns the effects of the fleet's Calm modifier, or null when
        // the fleet has none.
        Dictionary<ModEffectTypes, float>? MoveTo(Fleet fleet, VecInt2 cell)
        {
            fleet.Coor = cell;
            calm.CheckFleetInZone(fleet);
            fleet.Quartermaster.NewHour();
            return fleet.ActiveModifiers.SingleOrDefault(m => m.ModifierName == "Calm")?.Effects;
        }

        // The bot and the player move alternately and each gets the effect level of its own cell.
        // For the player, (12, 16) gives ModEffects3, (10, 15) ModEffects2, (9, 16) ModEffects1
        // and (5, 16) no Calm modifier at all.
        Assert.Equal(cfg.ModEffects2, MoveTo(bot, new VecInt2(11, 16)));
        Assert.Equal(cfg.ModEffects3, MoveTo(player, new VecInt2(12, 16)));
        Assert.Equal(cfg.ModEffects2, MoveTo(bot, new VecInt2(10, 17)));
        Assert.Equal(cfg.ModEffects2, MoveTo(player, new VecInt2(10, 15)));
        Assert.Equal(cfg.ModEffects1, MoveTo(player, new VecInt2(9, 16)));
        Assert.Null(MoveTo(player, new VecInt2(5, 16)));
        // Only the player's events are subscribed, and it moved in and later out once. So exactly
        // one enter and one leave message are expected, even though several checks ran while it
        // was inside.
        Assert.Equal(["entered Штиль", "left Штиль"], told);
    }

    [Fact]
    public void CasaScoresCellsNewToItAboveCellsItKnew()
    {
        var game = GameWorld.NewGame(out _);
        var player = game.Mundi.Player;
        var casa = player.Nation.Casa;
        // One ocean cell the casa already knows and the coastal cell (20, 11), expected to be new,
        // are reported as one voyage.
        var knownOcean = casa.CognitaCells.First(c => game.Mundi.Terra.Region(c) == HexTerra.Regions.Ocean);
        var newCoastal = new VecInt2(20, 11);

        casa.VerifyVoyageResult(player, [knownOcean, newCoastal]);

        // The voyage yields one chronicle. The new coastal counts as a discovery and the known
        // ocean cell only as a secondary discovery, so reputation equals the sum of those two
        // point values.
        var result = Assert.Single(player.VoyageChronicles);
        Assert.Equal(1, result.Discoveries[DiscovaryTypes.Coastal]);
        Assert.Equal(0, result.Discoveries[DiscovaryTypes.Oceanic]);
        Assert.Equal(1, result.SecondaryDiscoveries[DiscovaryTypes.Oceanic]);
        Assert.Equal([newCoastal], result.DiscoveredCoastals);
        Assert.Equal(DiscoveryPoints.GetPointsForDiscovery(DiscovaryTypes.Coastal) + DiscoveryPoints.GetPointsForSecondaryDiscovery(DiscovaryTypes.Oceanic), player.Reputation);
        Assert.True(casa.Cartograph.IsCognita(newCoastal));

        // Reporting the same new coastal twice to the contract raises the estimate by one
        // discovery's points only, so a repeated cell is not counted again.
        int estimated = player.Contrato.EstimatedScorePoints;
        player.Contrato.CheckNewCoastal(new VecInt2(19, 11));
        player.Contrato.CheckNewCoastal(new VecInt2(19, 11));
        Assert.Equal(estimated + DiscoveryPoints.GetPointsForDiscovery(DiscovaryTypes.Coastal), player.Contrato.EstimatedScorePoints);
    }

    [Fact]
    public void WorldThatNamesNoHomePortOrNoNationDoesNotLoad()
    {
        // NewGame is called here only for the folder it prepares. The world's MundiData file is
        // then rewritten: first a nation's home port is set to a name with no matching port, then
        // that nation is removed. Each load must fail, the second with a message containing the
        // expected name.
        GameWorld.NewGame(out var folder);
        var world = Path.Combine(GameWorld.BakedMundos(folder), "Caribe");
        var file = Path.Combine(world, "MundiData.otd");
        var data = JsonUtils.Deserialize<MundiData>(File.ReadAllText(file))!;

        data.NationsData[1].HomePort = "Лиссабон";
        File.WriteAllText(file, JsonUtils.Serialize(data));
        Assert.Equal("Nation HomePort not found", Assert.Throws<InvalidOperationException>(() => GameWorld.Load(folder, world)).Message);

        data.NationsData.RemoveAt(1);
        File.WriteAllText(file, JsonUtils.Serialize(data));
        Assert.Contains("Диогу Кан", Assert.Throws<InvalidOperationException>(() => GameWorld.Load(folder, world)).Message);
    }

    [Fact]
    public void ConfigsRefuseAMissingShipFileAndAnUnknownModifier()
    {
        // Root is read and discarded before Configs is used, as in the other config tests. An
        // empty temp folder has no ship file, and the modifier name has no entry.
        _ = GameWorld.Root;
        Assert.Throws<FileNotFoundException>(() => Configs.LoadShipConfigs(Directory.CreateTempSubdirectory().FullName));
        Assert.Throws<KeyNotFoundException>(() => Configs.GetModifierCfg("Unknown"));
    }
}
