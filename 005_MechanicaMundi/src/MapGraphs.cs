using HexTerra;
using QuikGraph;
using QuikGraph.Algorithms.Search;
using Utils;

namespace MechanicaMundi;

/// <summary>
/// Creates QuickGraph structures for graph calculations
/// </summary>
public class MapGraphs
{
	private readonly Terra _Terra;

	private BidirectionalGraph<VecInt2, Edge<VecInt2>> landGraph
		= new();
	private HashSet<HashSet<VecInt2>> landComponents = [];


	/// <param name="terra">HexTerra library map lib</param>
	public MapGraphs(Terra terra)
	{
		_Terra = terra;
		CreateLandGraph();
	}

	#region the Land

	/// <summary>
	/// Создает графы нужных здесь регионов Земли
	/// </summary>
	private void CreateLandGraph()
	{
		foreach (TerraCellData cellData in _Terra.IterateCells())
		{
			VecInt2 coor = cellData.Coor;
			Regions region = cellData.Region;
			// Only Land and MarshSwamp cells become vertices.
			if (region is Regions.MarshSwamp or Regions.Land)
			{
				if (!landGraph.ContainsVertex(coor))
				{
					landGraph.AddVertex(coor);
				}
			}
		}

		// заполнение ребер графов земли
		foreach (VecInt2 cell in landGraph.Vertices)
		{
			var ncells = _Terra.GetNeighbours(cell);
			foreach (VecInt2 n in ncells)
			{
				// A neighbour that is a vertex already has a land region, so the region test below
				// repeats that check.
				if (landGraph.Vertices.Contains(n))
				{
					Regions nregion = _Terra.Region(n);
					if (nregion is Regions.MarshSwamp or Regions.Land)
					{
						// Each neighbouring pair gets an edge in both directions, one from each
						// end.
						if (!landGraph.ContainsEdge(new Edge<VecInt2>(cell, n)))
						{
							landGraph.AddEdge(new Edge<VecInt2>(cell, n));
						}
					}
				}
			}
		}

		FindLandComponents();
	}

	/// <summary>
	/// Depth First Search algorithm, finds all connected components
	/// https://en.wikipedia.org/wiki/Component_(graph_theory)#:~:text=In%20graph%20theory%2C%20a%20connected,will%20form%20a%20connected%20component.
	/// </summary>
	private void FindLandComponents()
	{
		// set of visited vertices
		HashSet<VecInt2> allvisited = [];

		// Each unvisited vertex starts a new DFS; its discovered vertices form one component.
		foreach (VecInt2 cell in landGraph.Vertices)
		{
			HashSet<VecInt2> visited = [];
			if (!allvisited.Contains(cell))
			{
				// A new DFS per start keeps the discovered set limited to vertices reached from
				// that start.
				DepthFirstSearchAlgorithm<VecInt2, Edge<VecInt2>> dfs = new(landGraph);
				dfs.DiscoverVertex += v => visited.Add(v);
				dfs.Compute(cell);

				landComponents.Add(visited);
				allvisited.UnionWith(visited); // adds the new visited to existing ones
			}
		}
	}

	/// <summary>
	/// Returns the live set, so callers can change the stored components.
	/// </summary>
	public HashSet<HashSet<VecInt2>> GetLandComponents()
	{
		return landComponents;
	}
	#endregion
}
