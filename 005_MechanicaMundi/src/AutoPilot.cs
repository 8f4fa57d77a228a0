/*
 * Switches a pilot between route following and coastal sailing and keeps the active mode in
 * CurrentAutopilot. Each activation turns the pilot's autopilot flag on before the mode starts.
 * Reached target points go first to the active mode and then to the fleet, and Stop clears the
 * mode and turns the flag off.
 */
namespace MechanicaMundi;

using HexTerra;
using Utils;

public class AutoPilot
{
    private Fleet Fleet;

    private readonly RouteAutoPilot RouteAutoPilot;

    private readonly CoastalAutopilot CoastalAutopilot;

    private readonly APilot Pilot;

    public IAutoPilot? CurrentAutopilot { get; private set; }


    public AutoPilot(Fleet fleet, APilot pilot, Mundi mundi)
    {
        Fleet = fleet;
        Pilot = pilot; 
        RouteAutoPilot = new RouteAutoPilot(pilot, mundi);
        CoastalAutopilot = new CoastalAutopilot(this, pilot, mundi);
    }

    public void ActivateRoute()
    {
        Pilot.ActivateAutopilot(true);
        CurrentAutopilot = RouteAutoPilot;
        RouteAutoPilot.Activate();
    }

    public void ActivateCoastalSailing(bool incognita = false)
    {
        Pilot.ActivateAutopilot(true);
        CurrentAutopilot = CoastalAutopilot;
        CoastalAutopilot.Activate(incognita);
    }
    public void TargetPointReached()
    {
        CurrentAutopilot?.TargetPointReached();
        Fleet.AutopilotTargetPointReached();
    }

    /// <summary>
    /// Coastal sailing turns the flag off while a choice among several coasts is pending, so it is
    /// turned back on here.
    /// </summary>
    public void NextCoastalSelected(VecInt2 target)
    {
        CoastalAutopilot.NextCoastalSelected(target);
        Pilot.ActivateAutopilot(true);
    }

    public void Stop()
    {
        CurrentAutopilot = null;
        Pilot.ActivateAutopilot(false);
    }

    public VecInt2 GetCoastalTargetCell() => CoastalAutopilot.GetTargetCell();

    public VecInt2 GetNextCoastalTargetCell() => CoastalAutopilot.GetNextTargetCell();
    
}
