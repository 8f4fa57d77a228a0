/*
 * Vertical container that, when ready, looks up six Label nodes by name under its child "g" and
 * keeps them in fields.
 */
using Godot;

namespace ImagoMundi;

public partial class _TestInfoPnl : VBoxContainer
{
    Label lb_vadelantado_name;
    Label lb_voyage_state;
    Label lb_coor;
    Label lb_targetCell;
    Label lb_nextCell;
    Label lb_score;

    /// <summary>
    /// The paths are relative to this node, so renaming "g" or any label in the scene needs the
    /// same change here.
    /// </summary>
    public override void _Ready()
    {
        lb_vadelantado_name = GetNode<Label>("g/lb_vadelantado_name");
        lb_voyage_state = GetNode<Label>("g/lb_voyage_state");
        lb_coor = GetNode<Label>("g/lb_coor");
        lb_targetCell = GetNode<Label>("g/lb_targetCell");
        lb_nextCell = GetNode<Label>("g/lb_nextCell");
        lb_score = GetNode<Label>("g/lb_score");

    }
}
