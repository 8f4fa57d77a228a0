/*
 * Holds the locus screen's pie menus and landing panel, fetched by path in _Ready with the landing
 * panel and sailing pie hidden at start; ConnectNodes and LoadMundi pass the UI, time and player
 * on, and SetFocalUnit gives a focal fleet to both pies.
 */
using Godot;

namespace ImagoMundi;

public partial class UiLocus : CanvasLayer
{
    private MechanicaMundi.Player _Player;
    private Locus Locus;

    public SailingPie2 SailingPie2;
    private PortPie PortPie;
    private LandingPnl LandingPnl;

    public override void _Ready()
    {
        SailingPie2 = GetNode<SailingPie2>("PieContainer/SailingPie2");
        PortPie = GetNode<PortPie>("PieContainer/PortPie");
        LandingPnl = GetNode<LandingPnl>("LandingPnl");
        LandingPnl.Hide();
        SailingPie2.Hide();
    }
    public void ConnectNodes(UiImagoMundi ui, Locus locus, Tempus tempus)
    {
        Locus = locus;
        SailingPie2.ConnectNodes(this, tempus);
        PortPie.ConnectNodes(this, ui, tempus);
    }

    public void LoadMundi(MechanicaMundi.Player player)
    {
        _Player = player;
        PortPie.LoadMundi(player);
    }

    public void SetFocalUnit(MechanicaMundi.AUnit unit)
    {
        // Units other than fleets leave both pies on their previous fleet.
        if (unit is MechanicaMundi.Fleet fleet)
        {
            SailingPie2.SetFocalFleet(fleet);
            PortPie.SetFocalFleet(fleet);
        }
    }
}
