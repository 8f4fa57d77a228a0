/*
 * Shows the player's current contrato when they are in the Casa, or lets them pick a target cell
 * and sign a new one. SelectTarget hides the panel and hands control to TargetsLayer, which shows
 * the Casa targets. When a cell is chosen, ContratoTargetSelected displays the contrato the Casa
 * offers for that player and cell, and shows the panel again with both buttons. Signing notifies
 * TargetsLayer and uiPadronReal. ConnectNodes and LoadMundi must run before either button is
 * pressed.
 */
using Godot;
using MechanicaMundi;
using OmResources;
using Utils;

namespace ImagoMundi;

public partial class ContratoPnl : MarginContainer
{
	private TargetsLayer TargetsLayer;
	private Player Player;
	private Casa Casa;
	private UiPadronReal uiPadronReal;

	private Label lb_type;
	private Label lb_description;
	private GridContainer contrato_info;
	private Label lb_level;
	private Label lb_target;
	private VBoxContainer select_contrato_pnl;
	private Button bt_select;
	private Button bt_sign;

	public override void _Ready()
	{
		this.lb_type = GetNode<Label>("m/v/lb_type");
		this.lb_description = GetNode<Label>("m/v/lb_description");
		this.contrato_info = GetNode<GridContainer>("m/v/contrato_info");
		this.lb_level = GetNode<Label>("m/v/contrato_info/lb_level");
		this.lb_target = GetNode<Label>("m/v/contrato_info/lb_target");
		this.select_contrato_pnl = GetNode<VBoxContainer>("m/v/select_contrato_pnl");
		this.bt_select = GetNode<Button>("m/v/select_contrato_pnl/bt_select");
		this.bt_sign = GetNode<Button>("m/v/select_contrato_pnl/bt_sign");
	}

	public void ConnectNodes(PadronReal padronReal)
	{
		this.TargetsLayer = padronReal.TargetsLayer;
		uiPadronReal = padronReal.UiPadronReal;

		// The handlers are added on every call, so calling this twice makes each button fire
		// twice.
		bt_select.Pressed += () => SelectTarget();
		bt_sign.Pressed += () => ContratoSigned();
	}

	public void LoadMundi(Mundi mundi)
	{
		this.Player = mundi.Player;
		this.Casa = Player.Nation.Casa;
	}

	public void Activate(bool activate)
	{
		this.Visible = activate;
	}

	void DisplayCurrentContrato()
	{
		if (Player.HasContrato)
		{
			contrato_info.Show();
			select_contrato_pnl.Hide();

			DisplayContrato(Player.Contrato.GetData());
		}
		else
		{
			contrato_info.Hide();
			select_contrato_pnl.Show();

			lb_type.Text = " No contrato";
		}
		
	}

	void DisplayContrato(ContratoData contrato)
	{
		string contratoTypeId = contrato.ContratoType.ToString();
		// The same enum name is the key for both the type and description lookups in the locale
		// table.
		lb_type.Text = ResLocales.GetText("ui", "ContratoPanel", "ContratoTypes", contratoTypeId);
		lb_description.Text = ResLocales.GetText("ui", "ContratoPanel", "ContratoDescriptions", contratoTypeId);
		lb_level.Text = contrato.Level.ToString();
		lb_target.Text = "*" + contrato.TargetCell.ToString() + "*";
	}

	public void PlayerInCasa()
	{
		Show();
		DisplayCurrentContrato();
	}

	public void SelectTarget()
	{
		TargetsLayer.SelectTarget();
		TargetsLayer.DisplayCasaTargets(Casa.AdelantadoTargets, Casa.GetTargets());
		// The panel reappears only when ContratoTargetSelected is called.
		Hide();
	}

	public void ContratoTargetSelected(VecInt2 coordinates)
	{
		// This only shows the offer. Nothing is signed until bt_sign is pressed.
		ContratoData contratoData = Casa.GetContrato(Player, coordinates);
		DisplayContrato(contratoData);
		
		Show();
		// Restores the buttons that ContratoSigned hides, so the player can sign or pick another
		// cell.
		bt_sign.Visible = true;
		bt_select.Visible = true;
	}

	void ContratoSigned()
	{
		TargetsLayer.ContratoSigned();

		uiPadronReal.OnContratoSigned();

		bt_sign.Visible = false;
		bt_select.Visible = false;
	}
}
