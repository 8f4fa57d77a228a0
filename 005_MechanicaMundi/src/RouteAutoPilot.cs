using HexTerra;
using Utils;

namespace MechanicaMundi;

/// <summary>
/// Walks the fleet's route waypoint by waypoint.
/// </summary>
public class RouteAutoPilot(APilot pilot, Mundi mundi) : IAutoPilot
{
	private readonly APilot Pilot = pilot;
	private readonly Terra Terra = mundi.Terra;
	private readonly Fleet Fleet = pilot.Fleet;

	public void Activate()
	{
		Fleet.UpSails();
		Pilot.MoveToTargetCell(Fleet.Route.GetStartWayPoint());
	}

	public void TargetPointReached() => TryNextWayPoint();

	private void TryNextWayPoint()
	{
		VecInt2 way = Fleet.ActivateNextWayPoint();
		// A None waypoint ends the route, and a waypoint on land stops the fleet as on shore.
		if(way == VecInt2.None) Fleet.RouteFinished();
		else if(Terra.IsLandRegion(way)) Fleet.RouteOnShore();
		else Pilot.MoveToTargetCell(way);
	}

}
