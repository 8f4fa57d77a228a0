/*
 * Smoke tests on shipped data: every config kind loads with the expected sizes, and a new game
 * starts docked in its home port and can sail. A headless run given an output writer prints one
 * line per day and halts the fleet once it reaches shallow water.
 */
using MechanicaMundi;
using Utils;
using Xunit;

namespace Tests;

public class StartTests
{
    [Fact]
    public void ShippedConfigsLoad()
    {
        _ = GameWorld.Root;
        // Each ship type's polar diagram must have 181 entries and each zone type three
        // probabilities, and every Heat level must affect Provision.
        Assert.All(Enum.GetValues<ShipTypes>(), t => Assert.Equal(181, Configs.GetShipCfg(t).PolarDiagram.Length));
        Assert.All(new[] { "Leventik", "IncognitaCoastal", "PortDaily", "OceanDaily" }, m => Assert.NotEmpty(Configs.GetModifierCfg(m)));
        Assert.All(Enum.GetValues<ZoneTypes>(), z => Assert.Equal(3, Configs.GetZoneCfg(z).Probabilities.Length));
        var heat = Configs.GetZoneCfg(ZoneTypes.Heat);
        Assert.All(new[] { heat.ModEffects1, heat.ModEffects2, heat.ModEffects3 }, e => Assert.Contains(ModEffectTypes.Provision, e.Keys));
    }

    [Fact]
    public void ShippedWorldStartsInHomePortAndSailsADayOnItsCourse()
    {
        var game = GameWorld.NewGame(out _);
        var player = game.Mundi.Player;
        var fleet = player.Fleet;
        Assert.True(player.IsInHomePort);
        Assert.Equal((SailingModes.InPort, Sails.Anchor), (fleet.SailingMode, fleet.Sails));
        Assert.True(fleet.Quartermaster.Provision > 0);
        var start = fleet.Position;

        fleet.LeavePort();
        // After 24 hours on course -130 the date advances one day and the fleet goes from anchor
        // to full sails. The heading actually travelled must fall in 215..245, and -130 is 230 on
        // a 0..360 scale, the middle of that band.
        fleet.SetCourse(-130);
        game.RunHours(24);

        Assert.Equal(new DateTime(1499, 2, 4), game.Mundi.Chronos.CurrentDate);
        Assert.Equal(SailingModes.Course, fleet.SailingMode);
        Assert.Equal(Sails.FullSails, fleet.Sails);
        Assert.NotEqual(new VecInt2(26, 6), fleet.Coor);
        Assert.InRange(Compass.CourseFromVector(fleet.Position - start), 215, 245);
    }

    [Fact]
    public void HeadlessRunPrintsEachDayGivenAndStopsBeforeShallowWater()
    {
        var output = new StringWriter();
        var game = GameWorld.NewGame(out _, output);
        var fleet = game.Mundi.Player.Fleet;
        var sailed = new List<VecInt2>();
        fleet.OnNewCell += () => sailed.Add(fleet.Coor);
        fleet.LeavePort();
        fleet.SetCourse(-130);

        // Counts the non-empty lines written so far. One line is expected per day run, so after 1
        // day and then 2 more the counts are 1 and 3.
        int DayLines() => output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;

        game.RunDays(1);
        Assert.Equal(1, DayLines());
        game.RunDays(2);
        Assert.Equal(3, DayLines());

        // Asking for 40 days still stops early: the fleet ends on shallow water before the date
        // checked, every cell it entered was sea, and another day leaves its position unchanged
        // while SailingMode stays Course.
        game.RunDays(40);
        Assert.True(game.FleetOnShallow());
        Assert.Equal(SailingModes.Course, fleet.SailingMode);
        Assert.True(game.Mundi.Chronos.CurrentDate < new DateTime(1499, 2, 15));
        Assert.All(sailed, c => Assert.True(game.Mundi.Terra.IsSeaRegion(c), $"{c} is land"));
        var stoppedAt = fleet.Position;
        game.RunHours(24);
        Assert.Equal(stoppedAt, fleet.Position);
    }
}
