/*
 * Plays the shipped Caribe world headless. Each test copies the world to a temporary folder and
 * usually leaves the home port. It then subscribes to fleet or player events before running the
 * clock hour by hour, and checks the fleet, charts, contracts and events. Some tests reload the
 * autosave written during play to check what it kept. The cell coordinates used here belong to
 * that world's map.
 */
using Headless;
using HexTerra;
using MechanicaMundi;
using Utils;
using Xunit;

namespace Tests;

/// <summary>
/// The engine-free jobs on the shipped world, driven as the game's Tempus drives it.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Cells of the home port, two settlements and a landing place on the shipped map.
    /// </summary>
    private static readonly VecInt2 HomePort = new(26, 6), MargaritaPort = new(19, 15), SantoDomingoPort = new(15, 12), LandingPort = new(22, 18);

    /// <summary>
    /// Plans a route as the chart's route tool does, activates it and sails until the autopilot ends.
    /// </summary>
    private static void SailRoute(HeadlessGame game, VecInt2 target, int maxDays = 60)
    {
        var fleet = game.Mundi.Player.Fleet;
        bool finished = false;
        // Subscribed before the route is asked for, so the end of the autopilot cannot be missed.
        fleet.OnAutopilotFinished += () => finished = true;
        // The route arrives through the callback only once the clock runs, hence the hour before
        // ActivateRoute.
        fleet.Navigator.GetFleetDeferredRoute(fleet.Coor, target, route => fleet.AddRoute(route!));
        game.RunHours(1);
        fleet.ActivateRoute();
        // Runs one hour at a time, so the loop stops within an hour of arrival; the cap is maxDays
        // * 24 hours, 1440 by default.
        for (int h = 0; h < maxDays * 24 && !finished; h++) game.RunHours(1);
        Assert.True(finished);
    }

    private static HeadlessGame AtSea(out string folder)
    {
        var game = GameWorld.NewGame(out folder);
        game.Mundi.Player.Fleet.LeavePort();
        return game;
    }

    [Fact]
    public void PlannedRouteLeadsToANativeVillageWhoseArrivalIsSavedAndLoads()
    {
        // The folder is kept so the autosave can be reloaded afterwards.
        var game = AtSea(out var folder);
        var player = game.Mundi.Player;
        var fleet = player.Fleet;
        AGameEvent? ev = null;
        fleet.OnEventActivated += e => ev = e;

        SailRoute(game, MargaritaPort);
        Assert.Equal(MargaritaPort, fleet.Coor);
        // The autopilot leaves the fleet in course mode with its sails drifting.
        Assert.Equal((SailingModes.Course, Sails.Drift), (fleet.SailingMode, fleet.Sails));
        fleet.EnterPort();

        var village = Assert.IsType<EvNativePort>(ev);
        Assert.Equal("Маргарита", village.Port.SettlName);
        Assert.Contains("Неизвестное селение  Маргарита", player.Voyage.Cronista.GetLog());
        Assert.True(player.DEMO_MargaritaFound);
        Assert.False(player.DEMO_MissionComplete);

        // Loading from autosaves/Caribe with the same folder reads the saved game against the
        // copied baked world.
        var loaded = GameWorld.Load(folder, Path.Combine(GameWorld.Autosaves(folder), "Caribe")).Mundi;
        Assert.Equal(game.Mundi.Chronos.CurrentDate, loaded.Chronos.CurrentDate);
        Assert.Equal(MargaritaPort, loaded.Player.Fleet.Coor);
        Assert.Equal("Маргарита", loaded.Player.CurrentPort!.SettlName);
        Assert.True(loaded.Player.DEMO_MargaritaFound);
        // Every cell the player has charted must be in the loaded chart.
        Assert.Superset(player.Cartograph.CognitaCells.ToHashSet(), loaded.Player.Cartograph.CognitaCells.ToHashSet());
    }

    [Fact]
    public void RouteAcrossUnchartedLandIsReplannedAtItsShoreAndReachesSantoDomingo()
    {
        var game = AtSea(out _);
        var player = game.Mundi.Player;
        var fleet = player.Fleet;
        var sailed = new List<VecInt2>();
        fleet.OnNewCell += () => sailed.Add(fleet.Coor);
        AGameEvent? ev = null;
        fleet.OnEventActivated += e => ev = e;

        SailRoute(game, SantoDomingoPort);
        fleet.EnterPort();

        Assert.Equal(SantoDomingoPort, fleet.Coor);
        // Checked on each cell entered, so a replanned route that cut through land would fail
        // here.
        Assert.All(sailed, c => Assert.True(game.Mundi.Terra.IsSeaRegion(c), $"{c} is land"));
        Assert.Equal("Санто-Доминго", Assert.IsType<EvNativePort>(ev).Port.SettlName);
        Assert.True(player.DEMO_MissionComplete);
    }

    [Fact]
    public void ChartedRoutesKeepToWaterAndDeferredOnesAreAnsweredByTheClock()
    {
        var game = AtSea(out _);
        var player = game.Mundi.Player;
        var terra = game.Mundi.Terra;
        // Charts the whole map, so GetRoute can plan over every cell.
        player.Cartograph.AddCognitaCells(terra.IterateCells().Select(c => c.Coor).ToHashSet());

        // Sector 0's waypoints start at a neighbour of the home port, not at the port itself, and
        // end on the target.
        var cells = player.Cartograph.GetRoute(HomePort, SantoDomingoPort, player.Fleet)!.GetSectorPoints(0).Select(w => w.Coor).ToList();
        Assert.Equal(SantoDomingoPort, cells[^1]);
        Assert.All(cells, c => Assert.True(terra.IsSeaRegion(c)));
        // Each waypoint is a neighbour of the one before, so the route never jumps a cell.
        Assert.All(cells.Zip(cells.Skip(1)), p => Assert.Contains(p.Second, terra.GetNeighbours(p.First)));
        Assert.Contains(cells[0], terra.GetNeighbours(HomePort));

        Route? deferred = null;
        player.Cartograph.GetDeferredRoute(HomePort, MargaritaPort, player.Fleet, r => deferred = r);
        // A deferred route is not delivered at once; one hour of clock delivers it.
        Assert.Null(deferred);
        game.RunHours(1);
        Assert.Equal(MargaritaPort, deferred!.GetEndCoor());
        var (dist, time) = deferred.GetRouteInfo();
        Assert.True(dist > 0 && time > 0);

        // A target at (15, 9) and a target equal to the start both give an empty route rather than
        // null.
        Assert.True(player.Cartograph.GetRoute(HomePort, new VecInt2(15, 9), player.Fleet)!.IsEmpty);
        Assert.True(player.Cartograph.GetRoute(HomePort, HomePort, player.Fleet)!.IsEmpty);
    }

    [Fact]
    public void SailingIntoUnknownWatersChartsThemAndSightsLand()
    {
        var game = AtSea(out _);
        var player = game.Mundi.Player;
        var fleet = player.Fleet;
        // A copy taken before sailing, so cells charted on the way can be told apart.
        var known = player.Cartograph.CognitaCells.ToHashSet();
        var sailed = new List<VecInt2>();
        fleet.OnNewCell += () => sailed.Add(fleet.Coor);
        var sightedFrom = new List<VecInt2>();
        fleet.OnNotice += n => { if (n == NoticeTypes.TerraOnHorizon) sightedFrom.Add(fleet.Coor); };
        bool reefedAlongUnknownCoast = false;
        // The |= keeps the flag once any new cell in coastal waters finds the sails reefed.
        fleet.OnNewCell += () => reefedAlongUnknownCoast |= fleet.SailingArea == SailingAreas.Coastal && fleet.Sails == Sails.ReefSails;

        fleet.SetCourse(-130);
        // Runs eight days, or fewer if the fleet stops before shallow water.
        game.RunHours(8 * 24);

        var discovered = sailed.Where(c => !known.Contains(c)).ToList();
        Assert.NotEmpty(discovered);
        Assert.All(sailed, c => Assert.True(player.Cartograph.IsCognita(c)));
        // Every newly charted cell that was sailed must be among the contract's new cells.
        Assert.Subset(player.Contrato.NewCognitaCells.ToHashSet(), discovered.ToHashSet());
        Assert.NotEmpty(player.Cartograph.HorizonShores);
        Assert.Contains("Земля!", player.Voyage.Cronista.GetLog());
        Assert.NotEmpty(sightedFrom);
        // Each sighting must come from a sea cell.
        Assert.All(sightedFrom, c => Assert.True(game.Mundi.Terra.IsSeaRegion(c), $"land sighted from {c}"));
        Assert.True(reefedAlongUnknownCoast);
    }

    [Fact]
    public void CoastalSailingAsksForTheNextCoastalCellWhereThereAreSeveral()
    {
        var game = AtSea(out _);
        var fleet = game.Mundi.Player.Fleet;
        List<VecInt2>? choices = null;
        fleet.OnSelectNextCoastal += c => choices = c;
        var sailed = new List<VecInt2>();
        fleet.OnNewCell += () => sailed.Add(fleet.Coor);

        fleet.ActivateCoastalSailing();
        // Two coastal cells border the start, so the fleet asks which to take and reefs its sails
        // meanwhile.
        Assert.Equal(new HashSet<VecInt2> { new(25, 6), new(27, 6) }, choices!.ToHashSet());
        Assert.Equal(Sails.ReefSails, fleet.Sails);

        fleet.NextCoastalSelected(new VecInt2(25, 6));
        Assert.Equal(SailingModes.CoastalSailing, fleet.SailingMode);
        game.RunHours(3 * 24);
        // The first two cells entered are the chosen one and then (24, 5) along the coast.
        Assert.Equal([new VecInt2(25, 6), new VecInt2(24, 5)], sailed.Take(2));
        Assert.All(sailed, c => Assert.Equal(Regions.Coastal, game.Mundi.Terra.Region(c)));
    }

    [Fact]
    public void LandingPlaceEventOffersRepairsThatRunWhenChosen()
    {
        var game = AtSea(out _);
        var fleet = game.Mundi.Player.Fleet;
        AGameEvent? ev = null;
        fleet.OnEventActivated += e => ev = e;

        SailRoute(game, LandingPort);
        fleet.EnterPort();
        var landing = Assert.IsType<EvLandingPlace>(ev);
        Assert.Equal("Терра Фирма", landing.Land!.LandName);
        Assert.Equal(2, landing.AvailableOptions.Count);
        // Damage is durability minus hull; it must be positive for a repair to show.
        float hull = fleet.Quartermaster.Hull, damage = fleet.Quartermaster.Durability - hull;
        Assert.True(damage > 0);

        // The ten-day repair mends half the damage, then ends.
        landing.AvailableOptions[0].OptionExecute();
        // After a day the repair modifier is on and the hull has grown.
        game.RunHours(24);
        Assert.Contains(fleet.ActiveModifiers, m => m.ModifierName == "FleetRepair");
        Assert.True(fleet.Quartermaster.Hull > hull);
        game.RunHours(11 * 24);
        Assert.DoesNotContain(fleet.ActiveModifiers, m => m.ModifierName == "FleetRepair");
        float repaired = fleet.Quartermaster.Hull;
        // The range allows the repaired hull to gain from 49.9% to 55% of the damage over its
        // start.
        Assert.InRange(repaired, hull + damage * 0.499f, hull + damage * 0.55f);
        game.RunHours(10 * 24);
        // Ten more days leave the hull as it was, so the repair no longer runs.
        Assert.Equal(repaired, fleet.Quartermaster.Hull);
    }

    [Fact]
    public void CasaOffersTargetsSignsAContractAndScoresTheVoyageOnReturn()
    {
        // Starts in the home port, where the Casa offers targets.
        var game = GameWorld.NewGame(out var folder);
        var player = game.Mundi.Player;
        var fleet = player.Fleet;
        var casa = player.Nation.Casa;
        bool signed = false, inCasa = false;
        player.OnContratoSigned += () => signed = true;
        player.OnPlayerInCasa += () => inCasa = true;

        // Targets come split into coastal and ocean ones; the first of either list is taken.
        var (coastal, ocean) = casa.GetTargets();
        var target = coastal.Concat(ocean).First();
        player.ContratoTargetSelected(target);
        Assert.True(signed);
        Assert.Equal((ContratoTypes.Exploracion, target), (player.Contrato.ContratoType, player.Contrato.TargetCell));
        Assert.Equal(target, casa.AdelantadoTargets[player.AdelantadoName]);
        // Switches the signed contract to the DEMO type before sailing.
        player.Contrato.DemoContrato();
        Assert.Equal(ContratoTypes.DEMO, player.Contrato.ContratoType);

        fleet.LeavePort();
        Assert.Equal(1, player.Voyage.NumVoyage);
        fleet.SetCourse(-130);
        game.RunHours(2 * 24);
        // Snapshot of the cells discovered in two days, taken before the way home adds more.
        var discovered = player.Contrato.NewCognitaCells.ToHashSet();
        SailRoute(game, HomePort);
        // Entering the home port must end the voyage, raise OnPlayerInCasa and record one
        // chronicle.
        fleet.EnterPort();

        Assert.True(inCasa);
        var result = Assert.Single(player.VoyageChronicles);
        Assert.True(result.Discoveries[DiscovaryTypes.Oceanic] >= discovered.Count);
        // Equality means all the player's reputation came from this one voyage, and it must be
        // positive.
        Assert.Equal(result.AddedReputation, player.Reputation);
        Assert.True(player.Reputation > 0);
        // The Casa's chart must hold every cell discovered.
        Assert.Superset(discovered, casa.CognitaCells.ToHashSet());

        var loaded = GameWorld.Load(folder, Path.Combine(GameWorld.Autosaves(folder), "Caribe")).Mundi.Player;
        Assert.Single(loaded.VoyageChronicles);
        Assert.Equal(player.Reputation, loaded.Reputation);
    }

    [Fact]
    public void HeatZoneChargesAFleetInsideAndWindsChangeWithTheDays()
    {
        var game = AtSea(out _);
        var fleet = game.Mundi.Player.Fleet;
        var entered = new List<string>();
        var left = new List<string>();
        fleet.OnZoneEnter += z => entered.Add(z.ZoneName);
        fleet.OnZoneLeft += z => left.Add(z.ZoneName);
        var winds = new HashSet<float>();

        fleet.SetCourse(-130);
        // Two days on course -130 bring the fleet into the zone named Зной, whose Heat modifier
        // costs provisions.
        game.RunHours(2 * 24);
        Assert.Equal(["Зной"], entered);
        var heat = Assert.Single(fleet.ActiveModifiers, m => m.ModifierName == "Heat");
        Assert.True(heat.Effects[ModEffectTypes.Provision] < 0);
        // The zone is charted too.
        Assert.Contains(game.Mundi.Player.Cartograph.CognitaZoneAreas.Keys, z => z.ZoneName == "Зной");

        // Records one wind course per day; at least two different ones show that the wind changes.
        for (int day = 0; day < 5; day++) { game.RunHours(24); winds.Add(fleet.Wind.Course); }
        // By then the fleet has left the zone and its modifier is gone.
        Assert.Equal(["Зной"], left);
        Assert.DoesNotContain(fleet.ActiveModifiers, m => m.ModifierName == "Heat");
        Assert.True(winds.Count > 1);
    }

    [Fact]
    public void BotSailsItsContractAndComesHome()
    {
        var game = GameWorld.NewGame(out _);
        // The world has exactly one bot; Single fails otherwise.
        var bot = game.Mundi.Adelantados.OfType<BotAdel>().Single();
        var home = bot.HomePort.PortCoor;
        bool sailed = false;
        bot.Fleet.OnNewCell += () => sailed |= bot.Fleet.Coor != home;

        // Runs up to 60 days, stopping as soon as the bot's first voyage is chronicled.
        for (int day = 0; day < 60 && bot.VoyageChronicles.Count < 1; day++) game.RunHours(24);

        Assert.True(sailed);
        var voyage = Assert.Single(bot.VoyageChronicles);
        // The bot's first voyage, begun in 1499.
        Assert.Equal((1, 1499), (voyage.NumVoyage, voyage.StartDate.Year));
        Assert.Equal(voyage.AddedReputation, bot.Reputation);
        Assert.Equal(ContratoTypes.Exploracion, bot.Contrato.ContratoType);
    }

    [Fact]
    public void WayHomeIsPlannedFromEachNewCell()
    {
        var game = AtSea(out _);
        var fleet = game.Mundi.Player.Fleet;
        int updates = 0;
        fleet.OnHomeRouteUpdated += () => updates++;

        fleet.SetCourse(-130);
        game.RunHours(2 * 24);

        Assert.True(updates > 0);
        // The home route ends at the home port and starts next to the fleet's current cell.
        Assert.Equal(HomePort, fleet.HomeRoute.GetEndCoor());
        Assert.Contains(fleet.HomeRoute.GetStartWayPoint(), game.Mundi.Terra.GetNeighbours(fleet.Coor));
    }
}
