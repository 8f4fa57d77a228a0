/*
 * Keeps the fleet's map of known cells in a Cognita object, along with the settlements and zone
 * cells found inside it, and passes route requests on to Mundi.RouteService. The constructor fills
 * settlements and zone areas from the starting known cells. After that, AddCognitaCells extends
 * the known cells and settlements, while zone areas grow one cell at a time through
 * AddCognitaCellToZones, which Navigator calls with the fleet's active zones.
 */
using System.Numerics;
using HexTerra;
using Utils;

namespace MechanicaMundi;

// карта судовых ходов, корабельный атлас, knowledge of sea lanes
// Cartograph - картограф (Latinā, by XV saeculo)
public class Cartograph
{
	private readonly Mundi Mundi;
	
	private readonly Terra Terra;
	private readonly Cognita _cognita;
	
	private readonly HashSet<Settlement> _settlements = [];
	private readonly Dictionary<AZone, HashSet<VecInt2>> _zones = [];

	/// <param name="data">Начальные данные для Когнита - множество ячеек, "известное" мореходу</param>
	public Cartograph(CognitaData data, Mundi mundi)
	{
		Mundi = mundi;
		Terra = mundi.Terra;
		// _cognita must exist before the two calls below, because CognitaCells reads from it.
		_cognita = new(data, mundi);

		AddSettlements(CognitaCells);
		UpdateCognitaZones(mundi.ZoneRector.Zones, CognitaCells);
	}


	public IReadOnlySet<VecInt2> CognitaCells => _cognita.CognitaCells;

	public IReadOnlySet<VecInt2> HorizonCells => _cognita.HorizonCells;

	public IReadOnlySet<VecInt2> HorizonCoastals => _cognita.HorizonCoastals;
	public IReadOnlySet<VecInt2> HorizonShores => _cognita.HorizonShores;

	public IReadOnlyDictionary<VecInt2, Wind> CognitaWinds => _cognita.CognitaWinds;

	public IReadOnlySet<Settlement> CognitaSettlements => _settlements;

	public IReadOnlyDictionary<AZone, HashSet<VecInt2>> CognitaZoneAreas => _zones;

	public bool IsCognita(VecInt2 cell) => CognitaCells.Contains(cell);

	public bool IsHorizonCoastal(VecInt2 cell) => HorizonCoastals.Contains(cell);
	public bool IsHorizonShore(VecInt2 cell) => HorizonShores.Contains(cell);

	public bool IsSettlementCognita(Settlement settl) => _settlements.Contains(settl);


	// добавляем ячейки в пределы когниты
	public void AddCognitaCells(HashSet<VecInt2> newCells)
	{
		_cognita.AddCognitaCells(newCells);
		
		AddSettlements(newCells);
	}

	/// <summary>
	/// Settlements are kept in a set, so a cell seen again, or a settlement also added by
	/// AddPortSettlement, is stored only once.
	/// </summary>
	private void AddSettlements(IReadOnlySet<VecInt2> newCells)
	{
		foreach (VecInt2 cell in newCells)
		{
			if (Mundi.SettlRector.TryGetSettlement(cell, out Settlement? settl))
			{
				_ = _settlements.Add(settl);
			}
		}
	}

	/// <summary>
	/// A cell lying in several zones is added to each of them, and a zone's entry is created when
	/// its first cell arrives.
	/// </summary>
	private void UpdateCognitaZones(IReadOnlyList<AZone> zones, IReadOnlySet<VecInt2> newCells)
	{
		foreach(VecInt2 cell in newCells)
		{
			foreach (var zone in zones)
			{
				if (zone.HasCell(cell))
				{
					if (_zones.TryGetValue(zone, out var currCells))
						currCells.Add(cell);
					else
						_zones.Add(zone, [cell]);
				}
			}
		}
	}

	public void AddCognitaCellToZones(IReadOnlyList<AZone> zones, VecInt2 newCell)
	{
		foreach (var zone in zones)
		{
			if (zone.HasCell(newCell))
			{
				if (_zones.TryGetValue(zone, out var currCells))
					currCells.Add(newCell);
				else
					_zones.Add(zone, [newCell]);
			}
		}
	}

	public void AddPortSettlement(Settlement settl)
	{
		_ = _settlements.Add(settl);
	}


	public Wind? GetCognitaWind(VecInt2 cell) => _cognita.GetCognitaWind(cell);

	/// <summary>
	/// Returns the course in degrees, clockwise from north (-y), from pos to the cell centre; a
	/// centre with the same x and a smaller y gives 0.
	/// </summary>
	public float CourseOnCell(Vector2 pos, VecInt2 cell)
	{
		Vector2 vec = Terra.CellCenter(cell) - pos;
		return Compass.CourseFromVector(vec);
	}

	// runtime route request
	// callback after calculation
	public void GetDeferredRoute(VecInt2 A, VecInt2 B, AUnit unit, Action<Route?> callback)
		=> Mundi.RouteService.GetDeferredRoute(A, B, unit, callback);

	/// <summary>
	/// Computes the route at once, unlike GetDeferredRoute, which waits for RouteService.Process.
	/// </summary>
	public Route? GetRoute(VecInt2 A, VecInt2 B, AUnit unit)
		=> Mundi.RouteService.GetRoute(A, B, unit);
}
