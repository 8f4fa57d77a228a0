/*
 * Canvas layer that finds its parent Portolan and two child panels when ready, then passes on
 * connection and focus calls to them.
 */
using Godot;
using HexTerra;

namespace ImagoMundi;

public partial class UiPortolan : CanvasLayer
{
    Portolan _Portolan;

    PortolanDebugPanel PortolanDebugPanel;
    public PortolanPie PortolanPie;

    #region Godot Methods
    public override void _Ready()
    {
        // The explicit cast throws if the parent node is not a Portolan.
        _Portolan = (Portolan)GetNode("..");
        PortolanDebugPanel = GetNode<PortolanDebugPanel>("PortolanDebugPanel");
        PortolanPie = GetNode<PortolanPie>("PortolanContainer/PortolanPie");
    }
    #endregion


    /// <summary>
    /// Call this only after _Ready, because before that both panel fields are still null.
    /// </summary>
    public void ConnectNodes(NavigationLayer navigationLayer, Tempus tempus)
    {
        PortolanPie.ConnectNodes(navigationLayer, tempus);
        PortolanDebugPanel.ConnectNodes(_Portolan);
    }


    public void SetFocalUnit(MechanicaMundi.AUnit unit)
    {
        // Only fleets are passed to the pie; other unit kinds and null are ignored.
        if (unit is MechanicaMundi.Fleet fleet)
        {
            PortolanPie.SetFocalFleet(fleet);
        }
    }
}
