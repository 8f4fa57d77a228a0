/*
 * Draws one marker child per known settlement and adds markers only for settlements not yet drawn;
 * nothing here removes them.
 */
using Godot;
using System.Collections.Generic;
using HexTerra;
using MechanicaMundi;

namespace ImagoMundi;

public partial class PrSettlLayer : Node2D
{

	Dictionary<Settlement, PortolanSettl> PrSettls = new Dictionary<Settlement, PortolanSettl>();

	Terra _Terra;
	PadronReal PadronReal;
	public override void _Ready()
	{
		// The parent node must be a PadronReal, which AddPrSettle uses to place markers.
		this.PadronReal = GetNode<PadronReal>("..");
	}

	public void LoadMundi(Mundi mundi)
	{
		_Terra = mundi.Terra;
	}

	public void UpdateCognita(IReadOnlySet<Settlement> settlements)
	{
		foreach (Settlement settl in settlements)
		{
			// Keyed by settlement, so repeated updates never add a marker twice.
			if (!PrSettls.ContainsKey(settl))
			{
				AddPrSettle(settl);
			}
		}
	}

	void AddPrSettle(Settlement settl)
	{
		var prSettl = GFabrica.CreatePortolanSettl(settl, 0.5f);
		AddChild(prSettl);
		prSettl.Position = PadronReal.GetDisPos(settl.PortolanPosition);
		PrSettls.Add(settl, prSettl);
	}
}
