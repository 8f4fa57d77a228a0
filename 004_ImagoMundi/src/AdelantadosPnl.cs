/*
 * Builds a grid that lists each adelantado's name and reputation, then refreshes the reputation
 * numbers whenever the panel is switched on or off. The player's row reuses the template labels
 * already in the scene, and every other adelantado gets duplicated labels tinted with its own
 * color. ConnectNodes must run before Activate, and LoadMundi builds the rows.
 */
using Godot;
using System.Collections.Generic;
using MechanicaMundi;
using OmResources;

namespace ImagoMundi;

public partial class AdelantadosPnl : MarginContainer
{
	private Mundi Mundi;
	private PrInfo PrInfo;
	/// <summary>
	/// Keeps each adelantado's reputation label so UpdateInfo can rewrite the numbers without
	/// rebuilding the grid.
	/// </summary>
	private readonly Dictionary<AAdelantado, Label> AdelReputation = new Dictionary<AAdelantado, Label>();

	private GridContainer table;
	private Label lb_name;
	private Label lb_reputation;

	private HashSet<AAdelantado> Adelantados => Mundi.Adelantados;


	public override void _Ready()
	{
		// la uso muchas veces, importante guardar la referencia
		this.table = GetNode<GridContainer>("m/h/table");
		this.lb_name = GetNode<Label>("m/h/table/lb_name");
		this.lb_reputation = GetNode<Label>("m/h/table/lb_reputation");
	}

	public void ConnectNodes(PadronReal padronReal)
	{
		PrInfo = padronReal.PrInfo;
	}

	public void LoadMundi(Mundi mundi)
	{
		this.Mundi = mundi;
		CreateTable();
	}

	void CreateTable()
	{
		foreach (var adel in Adelantados)
		{
			// adelantado es player
			if (adel is Player)
			{
				lb_name.Text = adel.AdelantadoName;
				lb_reputation.Text = adel.Reputation.ToString();

				// The player maps to the template label itself, so no copy is made for that row.
				AdelReputation.Add(adel, lb_reputation);
			}
			else
			{
				// The copy starts with the template's current text and is overwritten below. Only
				// copies get the color override.
				Label nameInstance = (Label)lb_name.Duplicate();
				nameInstance.AddThemeColorOverride("font_color", GColors.AdelantadoColors[adel.AdelNum]);
				nameInstance.Text = adel.AdelantadoName;

				Label reputationInstance = (Label)lb_reputation.Duplicate();
				reputationInstance.AddThemeColorOverride("font_color", GColors.AdelantadoColors[adel.AdelNum]);
				reputationInstance.Text = adel.Reputation.ToString();

				table.AddChild(nameInstance);
				table.AddChild(reputationInstance);

				AdelReputation.Add(adel, reputationInstance);
			}
		}
	}

	public void Activate(bool activate)
	{
		this.Visible = activate;
		// Runs on hide as well as on show.
		UpdateInfo();
		PrInfo.Activate(activate);
	}

	void UpdateInfo()
	{
		foreach (var adelReputation in AdelReputation)
		{
			adelReputation.Value.Text = adelReputation.Key.Reputation.ToString();
		}
	}
}
