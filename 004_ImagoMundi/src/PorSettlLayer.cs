/*
 * Places one marker node per settlement on the portolan map and highlights the marker under the
 * mouse. AddNewSettlements can be called repeatedly, since the dictionary skips settlements that
 * already have a marker. On each unhandled input while the parent Portolan is visible, every
 * marker is reset to white and the nearest one within a 10-unit box around the mouse turns red.
 */
using Godot;
using MechanicaMundi;
using System;
using System.Collections.Generic;

// PorSettlLayer
namespace ImagoMundi;

public partial class PorSettlLayer: Node2D
{
    /// NODES

    Portolan _Portolan;

    /// -----------------------------------------------------
    /// Private godot method

    readonly Dictionary<Settlement, PortolanSettl> PorSettls = [];
    PortolanSettl currentSettl = null;

    // Called when the node enters the scene tree for the first time.
    public override void _Ready()
    {
        _Portolan = GetNode<Portolan>("..");
    }

    /// PublicMethod

    public void AddNewSettlements (IReadOnlySet<Settlement> settlements) 
    {
        foreach (Settlement settl in settlements) 
            if (!PorSettls.ContainsKey(settl)) AddSettlement(settl);
    }

    /// Private Method

    private void AddSettlement (Settlement settl) 
    {
        PortolanSettl portolanSettl = GFabrica.CreatePortolanSettl( settl, 0.8f );
        AddChild( portolanSettl );
        PorSettls.Add(settl, portolanSettl);
    }

    public override void _UnhandledInput(InputEvent @event)
    {
        if ( _Portolan.Visible ) 
        {
            Vector2 global_mouse_pos = GetGlobalMousePosition();
            // Passing the 10-unit box puts a marker at most about 14.1 units away, below this
            // start value, so any such marker qualifies and the loop keeps the nearest; with
            // markers at distances 6 and 3, the one at 3 is chosen.
            float distance = 100f;
            // Cleared on every event so no marker stays highlighted once the mouse moves away.
            currentSettl = null;
            foreach ( PortolanSettl ps in PorSettls.Values) 
            {
                ps.Modulate = Colors.White;
                if (Math.Abs(ps.Position.X - global_mouse_pos.X) < 10f && 
                    Math.Abs(ps.Position.Y - global_mouse_pos.Y) < 10f &&
                    distance > ps.Position.DistanceTo(global_mouse_pos) ) 
                {
                    distance = ps.Position.DistanceTo(global_mouse_pos);
                    currentSettl = ps;
                }
            }
            if (currentSettl != null) 
            {
                currentSettl.Modulate = Colors.Red;
            }
        }
    }
}
