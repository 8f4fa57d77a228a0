using System.Diagnostics;
using System.Numerics;
using HexTerra;
using Utils;

namespace MechanicaMundi;


// штурман, ведает картами морских путей, выбором маршрута, дает советы капитану относительно правильности пути и регионов
// Navigator = мореход, штурман - (from Vulgar Latin navigare)
public class Navigator
{
	private readonly Mundi Mundi;

	private readonly Terra Terra;
	private readonly AAdelantado Adelantado;
	private readonly Cartograph Cartograph;
	private readonly Fleet Fleet;
	
	// settlement whose port the fleet is in
	private Settlement? _baySettlement = null;
	/// <summary>
	/// Throws when the fleet is not in a port; check with TryGetBaySettlement first.
	/// </summary>
	public Settlement BaySettlement => _baySettlement ?? throw new InvalidOperationException($"BaySettlement null at:\n{new StackTrace(true)}");

	private readonly HashSet<AZone> _activeZones = [];
	public IReadOnlySet<AZone> ActiveZones => _activeZones;

	


	public Navigator(Fleet fleet, Cartograph cartograph, Mundi mundi)
	{
		Fleet = fleet;
		Adelantado = fleet.Adelantado;
		Mundi = mundi;
		Terra = mundi.Terra;
		Cartograph = cartograph;
	}


	/// <summary>
	/// Вызывается из Adelantado, где и у иностранных кораблей тоже может быть Адлантадо
	/// </summary>
	public void SetStartPosition()
	{
		if (TryGetBaySettlement(Fleet.Coor, out Settlement? settl)
			&& settl != null)
				_baySettlement = settl;
	}



	// Событие флота - флот в новой ячейке
	public void FleetNewCell()
	{
		Fleet.Neibs = Terra.GetNeighbours(Fleet.Coor);
		UpdateSailingArea();
		CheckIncognitaWaters();
		CheckBay();
		CheckZones();
	}


	private void UpdateSailingArea()
	{
		Regions region = Terra.Region(Fleet.Coor);
		if (region == Regions.Coastal) Fleet.ChangeSailingArea(SailingAreas.Coastal);
		else if (region == Regions.Ocean) Fleet.ChangeSailingArea(SailingAreas.Ocean);
	}

	/// <summary>
	/// Check if the Terra's cell from the fleet's point on the Regions map is already cognita
	/// Log it as cognita if its true
	/// </summary>
	private void CheckIncognitaWaters()
	{
		// A new cell is marked cognita only after the horizon check, so its neighbours are
		// compared with the old known area.
		if (Cartograph.IsCognita(Fleet.Coor))
			Fleet.IncognitaWaters = false;
		else
		{
			Fleet.IncognitaWaters = true;
			CheckIncognitaCoastalOnHorizon();
			Cartograph.AddCognitaCells([Fleet.Coor]);

			Adelantado.FleetIncognitaWaters();
		}
	}

	
	private void CheckIncognitaCoastalOnHorizon()
	{
		HashSet<VecInt2> newCoastals = [];
		foreach (VecInt2 cell in Fleet.Neibs)
		{
			// Only unexplored Coastal neighbours are reported, and only when there is at least one.
			if (!Cartograph.IsCognita(cell))
			{
				if (Terra.Region(cell) == Regions.Coastal)
					_ = newCoastals.Add(cell);
			}
		}

		if (newCoastals.Count > 0)
			Adelantado.FleetTerraOnHorizon(newCoastals);
	}

	
	private void CheckBay()
	{
		// The port is cleared on every move and set again only if the new cell is a port.
		if (_baySettlement != null)
		{
			_baySettlement = null;
		}

		if (TryGetBaySettlement(Fleet.Coor, out Settlement? settl)
			&& settl != null)
		{
			_baySettlement = settl;
			Fleet.ChangeSailingArea(SailingAreas.Bay);
		}
	}

	public bool TryGetBaySettlement(VecInt2 cell, out Settlement? baySettl)
	{
		if (Mundi.SettlRector.TryGetSettlementByPort(cell, out Settlement? settl) && settl != null)
		{
			baySettl = settl;
			return true;
		}
		baySettl = null;
		return false;
	}



	private void CheckZones()
	{
		Mundi.ZoneRector.CheckZonesFleetIn(Fleet);
		// Zones are updated by CheckZonesFleetIn first so the current cell goes into zones entered
		// on this move; the set is copied to a list before being passed.
		Cartograph.AddCognitaCellToZones([.. ActiveZones], Fleet.Coor);
	}

	/// <summary>
	/// простое добавление и удаление AZone из коллекции 
	/// </summary>
	/// <param name="zone"></param>
	public void FleetEnteredZone(AZone zone) => _activeZones.Add(zone);
	public void FleetLeftZone(AZone zone) => _activeZones.Remove(zone);



	public bool IsCognita(VecInt2 cell) => Cartograph.IsCognita(cell);

	public bool IsHorizonShore(VecInt2 cell) => Cartograph.IsHorizonShore(cell);

	public Wind? GetCognitaWind(VecInt2 cell) => Cartograph.GetCognitaWind(cell);

	public void GetFleetDeferredRoute(VecInt2 A, VecInt2 B, Action<Route?> callback)
		=> Cartograph.GetDeferredRoute(A, B, Fleet, callback);
}
