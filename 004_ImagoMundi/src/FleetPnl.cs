/*
 * Shows one row per ship of a fleet inside the fleetTable child. DisplayFleet rebuilds the rows,
 * and UpdateFleetInfo refreshes the existing rows in place through ShipLines. fleetTable is looked
 * up in _Ready, so that must run before DisplayFleet.
 */
using Godot;

using Newtonsoft.Json;

using System.Collections.Generic;

namespace ImagoMundi;

public partial class FleetPnl : VBoxContainer {
	VBoxContainer fleetTable;

	PackedScene ship_info_line = ResourceLoader.Load<PackedScene>("res://ui/ship_info_line.tscn");

	readonly List<ShipInfoLine> ShipLines = [];

	public override void _Ready() {

		fleetTable = GetNode<VBoxContainer>("fleetTable");
	}

	public void DisplayFleet(MechanicaMundi.Fleet fleet) {
		foreach (Node child in fleetTable.GetChildren()) {
			// QueueFree deletes at frame end, so old rows briefly remain children.
			child.QueueFree();
		}
		fleetTable.GetChildren().Clear();
		ShipLines.Clear();
		foreach (MechanicaMundi.Ship ship in fleet.Ships) {
			ShipInfoLine shipInfoLine = (ShipInfoLine)ship_info_line.Instantiate();
			fleetTable.AddChild(shipInfoLine);
			shipInfoLine.Init(ship, ShipSelected);
			ShipLines.Add(shipInfoLine);

		}
	}

	public void UpdateFleetInfo() {
		foreach (ShipInfoLine shipInfoLine in ShipLines) {
			shipInfoLine.UpdateInfo();
		}
	}

	public void ShipSelected(MechanicaMundi.Ship ship) {

	}


}
