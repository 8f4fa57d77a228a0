/*
 * Shows one ship as a row of labels. The name is written once in Init, while hull, crew count and
 * provision are re-read from the stored ship whenever UpdateInfo runs. Init must come after
 * _Ready, which looks up the labels, and before UpdateInfo, which needs the ship.
 */
using System;
using Godot;
using MechanicaMundi;

namespace ImagoMundi;

public partial class ShipInfoLine : PanelContainer
{
	Ship				_ship;
	/// <summary>
	/// Starts as a no-op delegate, so invoking it is valid before any handler is added. Init
	/// appends with +=, so each call to Init adds another handler.
	/// </summary>
	public	Action<Ship>	sgnl_ShipSelected	= (Ship a) => { return; };

	#region UI
	TextureRect 	bt_ship;
	Godot.Label		lbl_name;
	Godot.Label		lbl_hull;
	Godot.Label		lbl_crew;
	Godot.Label		lbl_provision;
	#endregion

	public override void _Ready()
	{
		bt_ship			= GetNode<TextureRect>("h/bt_ship");
		lbl_name		= GetNode<Godot.Label>("h/lbl_name");
		lbl_hull		= GetNode<Godot.Label>("h/lbl_hull");
		lbl_crew		= GetNode<Godot.Label>("h/lbl_crew");
		lbl_provision	= GetNode<Godot.Label>("h/lbl_provision");
	}

	public void Init(Ship ship, Action<Ship> shipSelected)
	{
		_ship = ship;
		sgnl_ShipSelected += shipSelected;
		lbl_name.Text = ship.ShipName;
		UpdateInfo();
	}

	/// <summary>
	/// The name and hull labels are always shown, while the crew and provision labels follow the
	/// flag.
	/// </summary>
	private void SetFullInfo(bool fullInfo)
	{
		lbl_name.Show();
		lbl_hull.Show();
		lbl_crew.Visible		= fullInfo;
		lbl_provision.Visible	= fullInfo;
	}

	public void UpdateInfo()
	{
		lbl_hull.Text		= _ship.Hull.ToString();
		lbl_crew.Text		= _ship.Crew.NofCrew.ToString();
		lbl_provision.Text	= _ship.Cargo.Provision.ToString();
	}
}
