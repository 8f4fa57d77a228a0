using Utils;

namespace MechanicaMundi;

/// <summary>
/// Wraps FleetRouteFinder and queues deferred requests; units that are not fleets get an empty
/// route.
/// </summary>
public class RouteService
{
	private readonly FleetRouteFinder FleetRouteFinder;

	private class RouteRequest
	{
		required public VecInt2 StartCoor { get; init; }
		required public VecInt2 EndCoor { get; init; }
		required public AUnit Unit { get; init; }
		required public Action<Route?> Callback { get; init; }
	}
	private readonly Queue<RouteRequest> RouteRequestQueue = new();


	public RouteService(HexTerra.Terra terra)
	{
		FleetRouteFinder = new(terra);
	}


	// runtime route request
	public Route? GetRoute(VecInt2 A, VecInt2 B, AUnit unit)
	{
		if (unit is Fleet fl)
			return FleetRouteFinder.GetRoute(A, B, fl);

		return new();
	}


	// queues the request, the route is calculated later in Process and passed to the callback
	public void GetDeferredRoute(VecInt2 A, VecInt2 B, AUnit unit, Action<Route?> callback)
	{
		RouteRequest route = new()
		{
			StartCoor = A,
			EndCoor = B,
			Unit = unit,
			Callback = callback,
		};
		RouteRequestQueue.Enqueue(route);
	}

	public void Process()
	{
		// At most one request is solved per call, spreading pathfinding over calls.
		if (RouteRequestQueue.Count != 0)
		{
			RouteRequest route = RouteRequestQueue.Dequeue();
			// A request for a unit that is not a fleet gets an empty route, as GetRoute gives.
			if (route.Unit is Fleet fleet)
			{
				Route? routeResult = FleetRouteFinder.GetRoute(route.StartCoor, route.EndCoor, fleet);
				route.Callback?.Invoke(routeResult);
			}
			else route.Callback?.Invoke(new());

		}
	}
	
}
