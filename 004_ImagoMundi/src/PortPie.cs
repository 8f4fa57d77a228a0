/*
 * Shows a port button while the focal fleet is in port, picking its textures from the settlement
 * type, and lets the player weigh anchor. ConnectNodes and LoadMundi must run before
 * SetFocalFleet, since texture updates read Player and weighing anchor unpauses Tempus. The
 * fleet's sailing-mode event shows and refreshes the widget on entering port and hides it
 * otherwise. At the nation's home port the anchor button stays disabled until the player holds a
 * contrato, and the signing event enables it.
 */
using Godot;

namespace ImagoMundi;

public partial class PortPie : TextureRect
{
    [Export]Texture2D fort_tex;
    [Export]Texture2D fort_hover_tex;

    [Export] Texture2D village_tex;
    [Export] Texture2D village_hover_tex;

    [Export] Texture2D bay_tex;
    [Export] Texture2D bay_hover_tex;

    [Export] Texture2D city_tex;
    [Export] Texture2D city_hover_tex;
    UiImagoMundi             UiImagoMundi;
    Tempus                 Tempus;
    UiLocus                  UiLocus;
    MechanicaMundi.Player        Player;
    MechanicaMundi.Fleet              _fleet;
    ButtonGroup _buttonGroup = new ButtonGroup();

    TextureButton            bt_port;
    TextureButton            bt_anchor;
    Vector2                  position_offset;
    
    public override void _Ready()
    {
        bt_port   = (TextureButton)GetNode("bt_port");
        bt_anchor = (TextureButton)GetNode("bt_anchor");
        bt_anchor.Pressed += () => OnUpAnchor();
    }
    public void ConnectNodes(UiLocus uiLocus, UiImagoMundi ui, Tempus tempus)
    {
        UiLocus = uiLocus;
        UiImagoMundi = ui;
        Tempus  = tempus; 
    }
    public void LoadMundi(MechanicaMundi.Player player)
    {
        Player = player;
        player.OnContratoSigned   += SgnlContratoSigned;
    }
    public void SetFocalFleet(MechanicaMundi.Fleet fleet)
    {
        // Detaching from the previous fleet keeps its mode changes from showing or hiding this
        // widget.
        if (_fleet != null) _fleet.OnSailingModeChanged -= SgnlSailingModeChanged;
        _fleet = fleet;
        _fleet.OnSailingModeChanged += SgnlSailingModeChanged;
        // Only the textures are refreshed here; visibility is left as is until the next mode
        // change.
        if (_fleet.SailingMode == MechanicaMundi.SailingModes.InPort) UpdateCentralTexture();
    }
    public void SgnlSailingModeChanged(object sender, MechanicaMundi.Fleet.SailingModeChangedEventArgs e)
    {
        if (_fleet.SailingMode == MechanicaMundi.SailingModes.InPort)
        {
            this.Show();
            UpdateCentralTexture();
        }
        else this.Hide();
    }
    void UpdateCentralTexture()
    {
        MechanicaMundi.Settlement port = _fleet.BaySettlement;
        // A settlement type outside these four leaves the previous textures on the button.
        if      (port.SettlType == MechanicaMundi.SettlTypes.City)
        {          
            bt_port.TextureNormal = city_tex;
            bt_port.TextureHover  = city_hover_tex;
        }
        else if (port.SettlType == MechanicaMundi.SettlTypes.Fort)
        {
            bt_port.TextureNormal = fort_tex;
            bt_port.TextureHover  = fort_hover_tex;
        }
        else if (port.SettlType == MechanicaMundi.SettlTypes.Village)
        {
            bt_port.TextureNormal = village_tex;
            bt_port.TextureHover  = village_hover_tex;
        }
        else if (port.SettlType == MechanicaMundi.SettlTypes.LandingPlace)
        {
            bt_port.TextureNormal = bay_tex;
            bt_port.TextureHover  = bay_hover_tex;
        }
        // Anchor state is set only at the home port; elsewhere it keeps whatever value it last
        // had.
        if (port == Player.Nation.HomePort)
        {
            if (!Player.HasContrato) bt_anchor.Disabled = true;
            else bt_anchor.Disabled = false;
        }
    }
    public void SgnlContratoSigned()
    {
        bt_anchor.Disabled = false;
    }
    void OnUpAnchor()
    {
        // Tempus must already have been set through ConnectNodes.
        _fleet.LeavePort();
        Tempus.SetPause(false);
    }
}
