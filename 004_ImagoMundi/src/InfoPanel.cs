/*
 * Shows or hides a fleet panel from one toggle button and feeds it the player's fleet. LoadMundi
 * fills the fleet panel and subscribes it to fleet condition updates from the quartermaster.
 */
namespace ImagoMundi;

using Godot;
using MechanicaMundi;

/// <summary>
/// Panel para los diferentes paneles del jugador:
/// 1. Flota del jugador. Listado de unidades y sus movimientos
/// </summary>
public partial class InfoPanel : MarginContainer
{
	private UiImagoMundi _UiImagoMundi;
	private TextureButton bt_fleet;
	private MarginContainer panel;
	private FleetPnl FleetPnl;

	public override void _Ready()
	{
		_UiImagoMundi = GetNode<UiImagoMundi>("..");
		bt_fleet = GetNode<TextureButton>("m0/v/bt_fleet");
		panel = GetNode<MarginContainer>("panel");
		FleetPnl = GetNode<FleetPnl>("panel/m1/FleetPnl");

		bt_fleet.Pressed += () => ChangeState(State.Fleet);

		// Starts with everything hidden, which matches the initial Close value of currentState.
		ClosePanels();
	}

	public void LoadMundi(Mundi mundi)
	{
		FleetPnl.DisplayFleet(mundi.Player.Fleet);
		mundi.Player.Fleet.Quartermaster.OnFleetConditionUpdated += FleetPnl.UpdateFleetInfo;
	}

	private void ClosePanels()
	{
		panel.Hide();
		FleetPnl.Hide();
	}

	private void ChangeState(State state)
	{
		ClosePanels();

		// Works as a toggle: from Close, pressing Fleet shows the panel; pressing Fleet again
		// leaves panels hidden and returns to Close.
		if (currentState != state)
		{
			if (state == State.Fleet)
			{
				panel.Show();
				FleetPnl.Show();
			}
			currentState = state;
		}
		else
		{
			currentState = State.Close;
		}
	}

	private State currentState = State.Close;

	private enum State
	{
		Close,
		Fleet,
	}
}
