/*
 * Top bar showing the focal fleet's hull, provision, voyage time and moral. SetFocalUnit moves the
 * condition-update subscription from the previous fleet to the new one and then refreshes at once.
 * Later changes arrive through SgnlFleetConditionUpdated. LoadMundi must run before a fleet is
 * focused, because UpdateInfo reads the player's voyage.
 */
using Godot;
using MechanicaMundi;

namespace ImagoMundi;

public partial class TopPnl : MarginContainer
{
	Player	Player;

	#region UI
	[Export]	public	TextureRect	IconFleet	{ get; set; }
	[Export]	public	Label 		LabelTime	{ get; set; }
	[Export]	public	Label 		LabelHull	{ get; set; }
	[Export]	public	Label 		LabelProvision	{ get; set; }
	[Export]	public	Label 		LabelMoral	{ get; set; }
	#endregion
	AUnit	_focalUnit;

	public override void _Ready()
	{
	}

	public void LoadMundi(Mundi mundi)
	{
		Player = mundi.Player;
	}

	public void SetFocalUnit(AUnit unit)
	{
		// Unsubscribing the old fleet first stops it from still refreshing this panel after the
		// focus moves.
		if (_focalUnit is Fleet oldFleet)
			oldFleet.Quartermaster.OnFleetConditionUpdated -= SgnlFleetConditionUpdated;
		_focalUnit = unit;
		if (_focalUnit is Fleet fleet)
		{
			IconFleet.Show();
			LabelHull.Show();
			fleet.Quartermaster.OnFleetConditionUpdated += SgnlFleetConditionUpdated;
		}
		else
		{
			IconFleet.Hide();
			LabelHull.Hide();
		}
		UpdateInfo();
	}

	private void UpdateInfo()
	{
		// For non-fleet units the label texts keep their previous values; only the fleet icon and
		// hull label are hidden.
		if (_focalUnit is Fleet fleet)
		{
			// F0 rounds to whole numbers, so a hull of 12.6 and a durability of 40 show as "13 /
			// 40".
			LabelHull.Text		= $"{fleet.Quartermaster.Hull:F0} / {fleet.Quartermaster.Durability:F0}";
			LabelProvision.Text	= $"{fleet.Quartermaster.Provision:F0}";
			LabelTime.Text		= $"{Player.Voyage.GetDuration()}";
			LabelMoral.Text		= $"{fleet.Quartermaster.Moral:F0} / {fleet.Quartermaster.Enthusiasm:F0}";
		}
	}

	public void SgnlFleetConditionUpdated()
	{
		UpdateInfo();
	}
}
