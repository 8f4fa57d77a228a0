/*
 * Keeps one marker per fleet that has been made focal, keyed by fleet so that refocusing the same
 * fleet does not create a duplicate. Settings changes are passed on to every existing marker.
 */
namespace ImagoMundi;

using Godot;
using System.Collections.Generic;
using Utils;
using MechanicaMundi;



public partial class LocusUnitsLayer : Node2D
{
	private AUnit FocalUnit;
	private readonly Dictionary<Fleet, LocusFleet> LocusFleets = new();

	private int gsLocusRange = 5;

	public void UpdateGameSettings()
	{
		gsLocusRange = Gl.GameSettings.LocusRange;

		foreach (LocusFleet locusFleet in LocusFleets.Values)
		{
			locusFleet.UpdateGameSettings();
		}
	}

	public void SetFocalUnit(AUnit unit)
	{
		FocalUnit = unit;

		AddLocusUnit(unit);
	}

	private void AddLocusUnit(AUnit unit)
	{
		// Units that are not fleets get no marker here.
		if (unit is Fleet fleet && !LocusFleets.ContainsKey(fleet))
		{
			// CreateLocusFleet adds the marker to this layer; here it is only stored in the
			// dictionary.
			LocusFleet locusFleet = GFabrica.CreateLocusFleet(fleet);
			LocusFleets.Add(fleet, locusFleet);
		}
	}

}
