/*
 * Loads the configs and starts the named baked world, or else the first folder under
 * MUNDOS/baked_mundos. It prints the fleet's notices, events and zone changes, then leaves port on
 * course -130, runs the given days and reports a stop before shallow water.
 */
using Headless;
using MechanicaMundi;

// Runs the engine-free game from the project's root: dotnet run --project examples/Headless -- [days] [world]
int days = args.Length > 0 ? int.Parse(args[0]) : 5;
string bakedMundos = Path.GetFullPath("MUNDOS/baked_mundos");
string world = args.Length > 1 ? Path.Combine(bakedMundos, args[1]) : Directory.GetDirectories(bakedMundos).First();

Configs.LoadConfigs(Path.GetFullPath("CONFIGS"));
var view = new ConsoleImagoMundi(Path.GetFullPath("MUNDOS/autosaves"), Console.Out);
var game = new HeadlessGame(world, bakedMundos, view);
// The game needs the view before it exists, so the view gets the world only afterwards; until then
// its NewDay prints nothing.
view.Mundi = game.Mundi;

var fleet = game.Mundi.Player.Fleet;
fleet.OnNotice += notice => Console.WriteLine($"  notice: {notice}");
fleet.OnEventActivated += ev => Console.WriteLine($"  event: {ev.GameEventType}, {ev.AvailableOptions.Count} options");
fleet.OnZoneEnter += zone => Console.WriteLine($"  zone entered: {zone.ZoneName} ({zone.ZoneType})");
fleet.OnZoneLeft += zone => Console.WriteLine($"  zone left: {zone.ZoneName}");

Console.WriteLine($"{game.Mundi.MundiName}: {game.Mundi.Player.AdelantadoName} in {game.Mundi.Player.CurrentPort?.SettlName}, cell {fleet.Coor}");
// The Padron Real's go-to-sea button: leave the home port on course -130.
fleet.LeavePort();
fleet.SetCourse(-130);
// Ends early if the fleet reaches shallow water.
game.RunDays(days);
if (game.FleetOnShallow())
    Console.WriteLine($"{game.Mundi.Chronos.GetStringDate()}: the fleet stopped before shallow water at cell {fleet.Coor}");
