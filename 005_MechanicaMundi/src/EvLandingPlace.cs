/*
 * Event for a fleet lying in port. It resolves the land that holds the port and offers two repair
 * options based on the hull the fleet is missing.
 */
using HexTerra;
using Utils;

namespace MechanicaMundi;

public class EvLandingPlace : AGameEvent
{
    private readonly Mundi Mundi;
    
    private readonly Fleet _fleet;
    public           Settlement    Port { get; }
    public           Land?         Land { get; private set; } = null;

    public EvLandingPlace(Mundi mundi, Fleet fleet)
    {
        GameEventType = GameEventTypes.LandingPlace;
        Mundi         = mundi;
        _fleet        = fleet;
        Port          = fleet.BaySettlement;
        Activate();
    }
    protected override void Activate()
    {
        // If the land cannot be resolved, the constructor throws and no event is created.
        if (Mundi.TryGetLand(Mundi.Terra.LandNum(Port.Coor), out var land) && land != null)
            Land = land;
        else
            throw new InvalidOperationException($"Fleet ported. Land for '{Port.SettlName}' not found");
        
        // durMax is the missing hull; for example, with Durability 100 and Hull 40 it is 60, so
        // the 10-day option repairs 3 per day up to 70.
        float durMax      = _fleet.Quartermaster.Durability - _fleet.Quartermaster.Hull;
        int   nofDays     = 10;
        float hullResult  = _fleet.Quartermaster.Hull + durMax/2; 
        float repairSpeed = durMax / (2 * nofDays);
        AddOption(new OpRepair(_fleet, nofDays, repairSpeed, $"{nofDays} days - {hullResult} Hull" ));
        
        // The same example gives 4 per day over 15 days, reaching the full 100.
        nofDays     =  15;
        hullResult  =  _fleet.Quartermaster.Durability;
        repairSpeed =  durMax / nofDays;
        AddOption(new OpRepair(_fleet, nofDays, repairSpeed, $"{nofDays} days - {hullResult} Hull"));
    }
}
