using HexTerra;
using Utils;

namespace MechanicaMundi;

public class FleetRouteFinder(Terra terra)
{
	private readonly Terra Terra = terra;

	// поиск самого быстрого пути по времени хода
	public Route GetRoute(VecInt2 A, VecInt2 B, Fleet fleet)
	{
		// Same start and goal give an empty route, which callers treat like no route.
		if (A == B) return new();


		// maps every coor to the parent coordinates (every comming from them)
		Dictionary<VecInt2, VecInt2> cameFrom = [];
		// The total time from the source to a cell
		Dictionary<VecInt2, float> costSoFar = [];
		// Distance is carried next to time so each waypoint can show miles to the end.
		Dictionary<VecInt2, float> distSoFar = [];

		// The openset
		PriorityQueue<VecInt2, float> frontier = new();

		// initialize with start vertex
		cameFrom[A] = A;
		costSoFar[A] = 0;
		distSoFar[A] = 0;
		frontier.Enqueue(A, 0);

		bool routeFound = false;

		while (frontier.Count > 0)
		{
			VecInt2 current = frontier.Dequeue();

			// abort when the current cell is the Goal
			if (current.Equals(B))
			{
				routeFound = true;
				break;
			}

			// loop over all the neighbors of this cell
			HashSet<VecInt2> neighbors = Terra.GetNeighbours(current);
			// Shuffling breaks ties between equally fast neighbours, so equal-cost routes may
			// differ between calls.
			HashSet<VecInt2> shuffledN = neighbors.ShuffleHashSet();
			foreach (VecInt2 neighbor in shuffledN)
			{
				// && binds tighter than ||: sea cells always pass, other cells pass only when
				// unexplored and not a horizon shore.
				if (SeaRegions.Contains(Terra.Region(neighbor)) // water cells, and
					|| !fleet.Navigator.IsCognita(neighbor) // cells outside Cognita bounds
					&& !fleet.Navigator.IsHorizonShore(neighbor)) // that are not horizon shores
				{
					(float dist, float time) = GetMoveCost(current, neighbor, fleet);
					float new_cost = costSoFar[current] + time;

					// if there is no record of the neighbor being visited
					// or if there is a faster path to neighbor
					if (!costSoFar.ContainsKey(neighbor) || new_cost < costSoFar[neighbor])
					{
						costSoFar[neighbor] = new_cost;
						distSoFar[neighbor] = distSoFar[current] + dist;
						float priority = new_cost;
						frontier.Enqueue(neighbor, priority);
						cameFrom[neighbor] = current;
					}
				}
			}
		}

		// An unreachable goal gives an empty route rather than null.
		if (!routeFound) return new();

		// reconstruct path using calculated data
		Queue<WayPoint> wayPoints = new();
		VecInt2 currCoor = B;
		float totalDist = distSoFar[B];
		float totalTime = costSoFar[B];
		// Walks back from B, so each remaining amount is total minus the cost at that cell; e.g.
		// total 30 h and 12 h at the cell give 18 h, stored as 0.75 days.
		while (!currCoor.Equals(A))
		{
			// calculate the remaining distance and time for that cell
			float dist = totalDist - distSoFar[currCoor];
			float time = totalTime - costSoFar[currCoor];
			// convert time from hours to days
			WayPoint wayPoint = new()
			{
				Coor = currCoor,
				Distance = dist,
				Time = time / 24
			};
			wayPoints.Enqueue(wayPoint);
			// move to the parent of the current cell
			currCoor = cameFrom[currCoor];
		}

		// Waypoints are collected from B backwards and reversed so the first is the one nearest A.
		return new(new Queue<WayPoint>(wayPoints.Reverse()));
	}

	/// <summary>
	/// Returns (miles, hours); the wind is read at the cell being left.
	/// </summary>
	private (float, float) GetMoveCost(VecInt2 cellFrom, VecInt2 cellTo, Fleet fleet)
	{
		// calculate SpeedFactor
		Wind? wind = fleet.Navigator.GetCognitaWind(cellFrom);
		Dirs dir = Terra.DirToNeighbour(cellFrom, cellTo);
		float course = Terra.CourseFromDir(dir);
		float speed = CalcSpeed(course, wind, fleet);
		// calculate MoveCost as Time
		float dist = Terra.MilesToNeibour(cellFrom, cellTo);
		// A zero speed from the polar diagram or wind impact gives an infinite time for this step.
		float time = dist / speed;

		return new(dist, time); // in miles, hours
	}

	private static float CalcSpeed(float course, Wind? wind, Fleet fleet)
	{
		if (wind != null)
		{
			float windDirection = wind.Course;
			float sailingAngle = Math.Abs(Compass.GetDeltaAngle(course, windDirection));
			// The angle off the wind is truncated to an index 0..180, which is the PolarDiagram
			// size.
			float windSpeedFactor = fleet.PolarDiagram[(int)sailingAngle];

			// CalcSpeed
			return fleet.GetWindImpact(wind.Force) * windSpeedFactor;
		}
		else
			return fleet.MeanPolarSpeed;

	}

	// regions counted as water for the route
	private List<Regions> SeaRegions { get; set; } = [Regions.Ocean, Regions.Coastal];
}
