using System.Runtime.InteropServices;
using Utils;

namespace MechanicaMundi;

/// <summary>
/// one-way long-long
/// </summary>
public class Route
{
	private readonly List<Sector> Sectors = [];
	public int SectorsCount => Sectors.Count;
	public bool IsEmpty => Sectors.Count == 0;
	
	// constructor
	public Route() { }

	// constructor
	public Route(Queue<WayPoint> wayPoints)
	{
		// An empty waypoint queue adds no sector, so the route stays empty.
		AddSector(wayPoints);
	}


	// add route data to current route
	public void AddSector(Queue<WayPoint> wayPoints)
	{
		if (wayPoints.Count != 0)
			Sectors.Add(new(wayPoints));
	}
	

	// добавить один маршрут к другому, например к текущему 
	public void AddRoute(Route route)
	{
		// The sectors of the other route are shared, not copied; moving through one route changes
		// the other.
		foreach (Sector sect in route.Sectors)
			if (!sect.IsEmpty)
				Sectors.Add(sect);
	}

	
	/// <summary>
	/// Throws when s is not a valid sector index.
	/// </summary>
	public bool HasSectorCoor(int s, VecInt2 coor) => Sectors[s].HasCoor(coor);


	// changes current route to the route №0
	public void UpdateSector0(Route route)
	{
		// Requires a sector 0; an empty replacement removes it and throws on an empty route.
		if (!route.IsEmpty)
			Sectors[0] = route.Sectors[0];
		else
			Sectors.RemoveAt(0);
	}

	// удаляет последний маршрут в списке
	public void RemoveLastSector()
	{
		if (Sectors.Count > 0)
			Sectors.RemoveAt(Sectors.Count - 1);
	}
	
	// удаляет все секторы маршрута
	public void Clear()
	{
		Sectors.Clear();
	}


	// first is always current
	public VecInt2 GetStartWayPoint()
	{
		if (IsEmpty) return VecInt2.None;
		return Sectors[0].GetCurrentWayPoint().Coor;
	}


	// last is always end
	public VecInt2 GetEndCoor()
	{
		if (Sectors.Count == 0) return VecInt2.None;
		// The end of the last sector is the end of the whole route.
		return Sectors[^1].GetEndPoint().Coor;
	}


	// set of waypoints for the current sector
	// first waypoint is always the current waypoint,
	// the last waypoint is always the end
	public List<WayPoint> GetSectorPoints(int idx = 0)
	{
		// Throws when idx is not a valid sector index.
		Queue<WayPoint> wayPoints = Sectors[idx].WayPoints;

		// список заполняется через span, память выделяется один раз
		int eCount = wayPoints.Count;
		List<WayPoint> list = new(eCount);
		// SetCount sizes the list up front so the span can be written straight in; eCount must
		// equal the queue count.
		CollectionsMarshal.SetCount(list, eCount);
		Span<WayPoint> span = CollectionsMarshal.AsSpan(list);
		int i = 0;
		foreach (var element in wayPoints)
		{
			span[i] = element;
			i++;
		}

		return list;
	}


	// Возвращает VecInt2 конечной точки указанного Sector маршрута
	public VecInt2 GetSectorEndCoor(int secNum)
	{
		// Returns None for an index past the end; a negative index throws.
		if (secNum < Sectors.Count)
			return Sectors[secNum].GetEndPoint().Coor;
		return VecInt2.None;
	}


	// Returns a collection of end coordinates of every sector
	// Intended for solid part display of sailings
	public List<VecInt2> GetRouteBaseCoors()
	{
		if (IsEmpty)
			return [];

		List<VecInt2> coors = [];
		for (int i = 0; i < Sectors.Count; i++)
			coors.Add(GetSectorEndCoor(i));

		return coors;
	}

	// завершает текущее поддержание путевой точки 
	// возвращает координаты следующей
	public VecInt2 ActivateNextWayPoint()
	{
		if (IsEmpty) return VecInt2.None;

		// if current waypoint was the last in the sector, remove the sector 
		if (Sectors[0].WayPoints.Count == 1)
		{
			Sectors.RemoveAt(0);

			if (IsEmpty) return VecInt2.None;

			// return coor of the new sector current waypoint
			WayPoint wp = Sectors[0].GetCurrentWayPoint();
			return wp.Coor;
		}
		else // activate next waypoint in current sector
		{
			WayPoint wp = Sectors[0].ActivateNextWayPoint();
			return wp.Coor;
		}
	}


	// возвращает керрент вейпоинт У ПЕРВОГО ВКЛАДЫША
	public VecInt2 GetCurrentWayPoint()
	{
		if (IsEmpty) return VecInt2.None;
		return Sectors[0].GetCurrentWayPoint().Coor;
	}

	// Distance and Time data for UI
	public (float dist, float time) GetRouteInfo()
	{
		float dist = 0;
		float time = 0;
		// Each sector reports what remains from its current waypoint, so the sum is what remains
		// of the whole route.
		foreach (var sector in Sectors)
		{
			dist += sector.Distance;
			time += sector.Time;
		}
		return (dist, time);
	}


	// Distance and Time of certain sector for UI
	public (float, float) GetSectorInfo(int s)
	{
		float dist = 0;
		float time = 0;
		if (s < SectorsCount)
		{
			dist = Sectors[s].Distance;
			time = Sectors[s].Time;
		}
		return (dist, time);
	}
	



	
	// часть маршрута - части складываются в более длинный путь
	private class Sector(Queue<WayPoint> wayPoints)
	{
		public readonly Queue<WayPoint> WayPoints = wayPoints;
		

		// смена активного вейпоинта
		public WayPoint ActivateNextWayPoint()
		{
			// убираем предыдущий ВейПоинт
			_ = WayPoints.Dequeue();
			// возвращаем текущий
			return WayPoints.Peek();
		}

		// возвращает текущий вэпоинт
		public WayPoint GetCurrentWayPoint()
		{
			return WayPoints.Peek();
		}
		
		// возвращает последнюю путевую точку текущего сэктора
		public WayPoint GetEndPoint() => WayPoints.Last();
		
		// путь и время от текущей путевой точки до конца сектора
		public float Distance => WayPoints.Peek().Distance;
		public float Time => WayPoints.Peek().Time;
		
		public bool IsEmpty => WayPoints.Count == 0;
		// true if any of route has passes this coordinate
		// used to remove unexistant route remains after recalculation
		public bool HasCoor(VecInt2 coor)
		{
			foreach (var point in WayPoints)
			{
				if (point.Coor == coor)
					return true;
			}
			return false;
		}
	}
}
