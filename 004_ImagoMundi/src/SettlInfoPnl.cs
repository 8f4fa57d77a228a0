/*
 * Shows a settlement's name in a panel whose labels are looked up once in _Ready, so
 * DisplaySettlement must only be called after the node is ready.
 */
using Godot;
using MechanicaMundi;

namespace ImagoMundi;

public partial class SettlInfoPnl : VBoxContainer
{
	Godot.Label	lb_name;
	Godot.Label	lb_goods_type;
	Godot.Label	lb_goods_values;
	Godot.Label	lb_provision_values;

	public override void _Ready()
	{
		lb_name = GetNode<Godot.Label>("lb_name");
		lb_goods_type = GetNode<Godot.Label>("g/lb_goods_type");
		lb_goods_values = GetNode<Godot.Label>("g/lb_goods_values");
		lb_provision_values = GetNode<Godot.Label>("g/lb_provision_values");
	}

	public void DisplaySettlement(Settlement settl)
	{
		if (settl.IsCognita)
		{
			lb_name.Text = settl.SettlName;
			return;
		}
		// Unknown settlements get a fixed placeholder name, and their goods and provision value
		// labels are emptied; the goods type label is left as it was.
		lb_name.Text = "incognita settlement";
		lb_goods_values.Text = "";
		lb_provision_values.Text = "";
	}
}
