/*
 * Sailing states for the bot adelantado. Each state holds the bot, its fleet and its navigator. It
 * subscribes to fleet events in Enter, unsubscribes the same handlers in Exit, and reacts by
 * steering the fleet or asking the bot to change state. Only the current state's handlers are
 * live, because BotAdel exits the old state before entering the new one.
 */
using HexTerra;
using Utils;

namespace MechanicaMundi;

public abstract class ABotSailing
{
    protected readonly Terra Terra;
    protected readonly BotAdel BotAdel;
    protected readonly Fleet _fleet;
    protected readonly Navigator Navigator;

    protected ABotSailing(BotAdel bot, Terra terra)
    {
        Terra = terra;
        BotAdel = bot;
        // Fleet and navigator are cached at construction, so the bot's fleet must already exist
        // when the states are built.
        _fleet = bot.Fleet;
        Navigator = bot.Fleet.Navigator;
    }

    public abstract void Enter();
    public abstract void Exit();
    public void AddLog(string message) => BotAdel.AddLog(message);
}

public class BsCoastal : ABotSailing
{
    private readonly Contrato Contrato;

    private readonly AutoPilot AutoPilot;

    public BsCoastal(BotAdel bot, Terra terra) : base(bot, terra)
    {
        Contrato = bot.Contrato;
        AutoPilot = _fleet.AutoPilot;
    }

    public override void Enter()
    {
        _fleet.OnAutopilotFinished += SgnlAutopilotFinished;
        _fleet.OnSelectNextCoastal += SgnlSelectNextCoastal;
        AddLog("SmExploreCoastal started");
        // Coastal sailing runs on the autopilot. It asks for the next cell through
        // OnSelectNextCoastal and signals the end through OnAutopilotFinished.
        AutoPilot.ActivateCoastalSailing(true);
    }

    /// <summary>
    /// Picks one of the offered unexplored coastal cells at random and hands it back to the
    /// autopilot.
    /// </summary>
    public void SgnlSelectNextCoastal(List<VecInt2> incognitaCoastals)
    {
        var tgt = incognitaCoastals.GetRandomItem();
        AddLog($"SmExploreCoastal - coastal selected {tgt}");
        AutoPilot.NextCoastalSelected(tgt);
    }

    public void SgnlAutopilotFinished()
    {
        AddLog($"coastal sailing finished at {_fleet.Coor}");
        BotAdel.ExploreCoastalFinished();
    }

    public override void Exit()
    {
        _fleet.OnAutopilotFinished -= SgnlAutopilotFinished;
        _fleet.OnSelectNextCoastal -= SgnlSelectNextCoastal;
    }
}

public class BsContratoTarget : ABotSailing
{
    public BsContratoTarget(BotAdel bot, Terra terra) : base(bot, terra)
    {
    }

    public override void Enter()
    {
        _fleet.OnAutopilotFinished += SgnlRouteFinished;
        // The route was set by BotAdel.StartRouteFound before this state is entered; here it is
        // only started at full sail.
        _fleet.SetSails(Sails.FullSails);
        _fleet.ActivateRoute();
        AddLog($"fleet started SmContratoTarget to {_fleet.Route.GetEndCoor()}");
    }

    private void SgnlRouteFinished()
    {
        // Success is judged by the cell the fleet stopped on, not by the route finishing.
        if (_fleet.Coor == BotAdel.Contrato.TargetCell)
        {
            AddLog($"contrato target reached at {_fleet.Coor}");
            BotAdel.ContratoTargetReached(true);
        }
        else
        {
            AddLog("could not reach contrato target");
            BotAdel.ContratoTargetReached(false);
        }
    }

    public override void Exit()
    {
        _fleet.OnAutopilotFinished -= SgnlRouteFinished;
        // Leaves the fleet with no route once this state ends.
        _fleet.ClearRoute();
    }
}

public class BsHomeWay : ABotSailing
{
    public BsHomeWay(BotAdel bot, Terra terra) : base(bot, terra)
    {
    }

    public override void Enter()
    {
        _fleet.OnAutopilotFinished += SgnlRouteFinished;
        _fleet.OnNextWayPoint += SgnlNextWayPoint;
        // The home route is found deferred, and RouteFound runs when the result is ready.
        Navigator.GetFleetDeferredRoute(_fleet.Coor, BotAdel.HomePort.PortCoor, RouteFound);
    }

    public void RouteFound(Route route)
    {
        _fleet.NewRoute(route);
        // An empty route starts nothing and only logs, so the bot stays in this state.
        if (!_fleet.Route.IsEmpty)
        {
            _fleet.SetSails(Sails.FullSails);
            _fleet.ActivateRoute();
            AddLog(
                $"fleet return home  {BotAdel.HomePort.PortCoor}. Time  {_fleet.GetRouteInfo().time}; Distance  {_fleet.GetRouteInfo().dist}");
        }
        else
        {
            AddLog("bug ---------------- no found HomeRoute");
        }
    }

    private void SgnlNextWayPoint(VecInt2 coor)
    {
        AddLog($"NextWayPoint {coor}");
        if (_fleet.SailingArea == SailingAreas.Ocean && _fleet.IncognitaWaters)
        {
            AddLog("SmHomeWay : SailingArea - IncognitaCoastal");
        }
    }

    private void SgnlRouteFinished()
    {
        // Port is entered only if the route ends in the home port's bay; anywhere else only logs.
        if (Navigator.TryGetBaySettlement(_fleet.Coor, out var bay) && bay == BotAdel.HomePort)
        {
            AddLog(" fleet finished in home port");
            _fleet.EnterPort();
        }
        else AddLog("bug ---------------- HomeRoute finished out home bay");
    }

    public override void Exit()
    {
        _fleet.OnAutopilotFinished -= SgnlRouteFinished;
        _fleet.OnNextWayPoint -= SgnlNextWayPoint;
    }
}

public class SmPort : ABotSailing
{
    public SmPort(BotAdel bot, Terra terra) : base(bot, terra)
    {
    }

    /// <summary>
    /// In the home port the chronicler records the return, and the Casa visit sets up the next
    /// contract. The port call itself is then recorded for every port, home included.
    /// </summary>
    public override void Enter()
    {
        if (_fleet.BaySettlement == BotAdel.HomePort)
        {
            BotAdel.Voyage?.Cronista.FleetCameHomePort();
            BotAdel.VisitCasa();
        }

        BotAdel.Voyage?.Cronista.FleetPorted(_fleet.BaySettlement);
    }

    public override void Exit()
    {
    }
}
