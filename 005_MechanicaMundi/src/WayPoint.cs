using Utils;

namespace MechanicaMundi;

/// <summary>
/// One move from a hex to a hex for route calculation
/// </summary>
public class WayPoint
{
	/// <summary>
	/// destination coordinate
	/// </summary>
	required public VecInt2 Coor { get; init; }

	/// <summary>
	/// distance from this cell to the end of the route, miles
	/// </summary>
	required public float Distance { get; init; }

	/// <summary>
	/// the time of moving from this cell to the end of the route, days
	/// </summary>
	required public float Time { get; init; }
}
