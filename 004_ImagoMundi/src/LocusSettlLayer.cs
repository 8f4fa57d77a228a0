/*
 * Shows markers for the settlements near the focal unit, creating one for each settlement that
 * comes into range and freeing those that leave it. The set is rebuilt when the focal unit
 * changes, when game settings change, and when the focal fleet enters a new cell. LoadMundi must
 * run before a focal unit is set, because the rebuild reads Terra and Mundi.
 */
namespace ImagoMundi;

using Godot;
using System;
using System.Collections.Generic;
using Utils;
using MechanicaMundi;
using HexTerra;



public partial class LocusSettlLayer : Node2D
{
	private Mundi Mundi;
	private Terra Terra;

	private Player Player;

	private Tempus Tempus;
	private LocusUnitsLayer LocusUnitsLayer;

	private AUnit FocalUnit;
	private Fleet FocalFleet;
	private readonly Dictionary<Settlement, LocusSettl> LocusSettlements = new();

	public int gsLocusRange = 5;

	public void UpdateGameSettings()
	{
		gsLocusRange = Gl.GameSettings.LocusRange;

		UpdateLocusSettlements();
	}

	public void ConnectNodes(Tempus tempus, LocusUnitsLayer locusUnitsLayer)
	{
		Tempus = tempus;
		LocusUnitsLayer = locusUnitsLayer;
	}

	public void LoadMundi(Mundi mundi)
	{
		Mundi = mundi;
		Terra = mundi.Terra;

		Player = mundi.Player;
	}

	public void SetFocalUnit(AUnit unit)
	{
		FocalUnit = unit;

		// Only fleets raise OnNewCell. The handler is moved off the previous fleet so that only
		// one fleet is subscribed at a time.
		if (unit is Fleet fleet)
		{
			if (FocalFleet != null)
				FocalFleet.OnNewCell -= SgnlNewCell;

			FocalFleet = fleet;
			FocalFleet.OnNewCell += SgnlNewCell;
		}


		UpdateLocusSettlements();

		foreach (LocusSettl locusSettl in LocusSettlements.Values)
		{
			locusSettl.SetFocalUnit(unit);
		}
	}


	private void SgnlNewCell()
	{
		UpdateLocusSettlements();
	}

	private void UpdateLocusSettlements()
	{
		if (FocalUnit == null)
			return;

		// The search radius is the locus range plus three; with the default of 5 it covers cells
		// up to 8 away. The same set decides both additions and removals, so a marker lives
		// exactly while its settlement's cell is in this set.
		HashSet<VecInt2> range = Terra.CellsInRange(FocalUnit.Coor, gsLocusRange + 3);

		foreach (VecInt2 coord in range)
		{
			if (Mundi.SettlRector.TryGetSettlement(coord, out Settlement settl))
				AddLocusSettlement(settl);
		}

		// Removals are collected first because removing from the dictionary while enumerating its
		// keys would throw.
		HashSet<Settlement> delLocusSettlements = new();
		foreach (Settlement settl in LocusSettlements.Keys)
		{
			if (!range.Contains(settl.Coor))
				delLocusSettlements.Add(settl);
		}

		foreach (Settlement settl in delLocusSettlements)
		{
			DeleteLocusSettlement(settl);
		}
	}

	private void AddLocusSettlement(Settlement settl)
	{
		if (!LocusSettlements.ContainsKey(settl))
		{
			LocusSettl locusSettl = GFabrica.CreateLocusSettl(settl);
			AddChild(locusSettl);

			locusSettl.SetFocalUnit(FocalUnit);

			LocusSettlements.Add(settl, locusSettl);
		}
	}

	private void DeleteLocusSettlement(Settlement settl)
	{
		LocusSettl locusSettl = LocusSettlements[settl];
		// DisposeSettl runs before QueueFree, and QueueFree only deletes the node at the end of
		// the frame.
		locusSettl.DisposeSettl();
		locusSettl.QueueFree();

		LocusSettlements.Remove(settl);
	}


	public void SetPause(bool pause)
	{
		Tempus.SetPause(pause);
	}

}
