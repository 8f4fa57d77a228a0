/*
 * Shows a settlement on the locus map as a sprite: explorer settlements get a configured nation
 * flag, native ones get a native or landing-place texture and no flag. When the settlement has a
 * port cell, a toggle button is placed near it. Init sets the node up, and SetFocalUnit then
 * subscribes to a fleet's cell and sailing-mode events. Those handlers map the fleet's position
 * and mode onto three button states, and toggling the button calls EnterPort or LeavePort.
 * DisposeSettl removes the subscriptions.
 */
using Godot;
using MechanicaMundi;
using System.Numerics;
using GodotUtils;
using Utils;

namespace ImagoMundi;

internal partial class LocusSettl : Sprite2D
{
    private LocusSettlLayer LocusSettlLayer;
    private Fleet FocalFleet;
    private Settlement _settlement;
    private ShaderMaterial Mat;
    private Sprite2D Flag;
    private TextureButton PortButton;
    private ShaderMaterial flagMat;

    /// <summary>
    /// Cleared in Init when there is no port cell; SetFocalUnit then ignores fleets, so no handler
    /// reaches the freed button.
    /// </summary>
    bool HasPort = true;
    FleetPortState currentFleetPortState;
    enum FleetPortState
    {
        OutBay,
        InBay,
        Ported,
    }

    public override void _Ready()
    {
        LocusSettlLayer = GetNode<LocusSettlLayer>("..");
    }

    public void Init(Settlement settlement, Mundi mundi)
    {
        Mat = (ShaderMaterial)Material;
        Flag = GetNode<Sprite2D>("Flag");
        PortButton = GetNode<TextureButton>("PortButton");
        _settlement = settlement;

        SettlementData data = _settlement.GetData();

        Position = VecUtils.ToGDVec2(data.LocusPosition);

        if(data.NationType == NationTypes.ExplorerNation)
        {
            // The copy keeps this settlement's flagpole parameter from changing the material
            // shared with other flags.
            flagMat = (ShaderMaterial)Flag.Material.Duplicate();
            var cfg = OmResources.ResSettlements.GetSettlCfg(_settlement.SettlType, data.LocusTexName);
            Texture = OmResources.ResSettlements.GetLocusTexture(_settlement.SettlType, data.LocusTexName);
            Flag.Texture = OmResources.ResNation.GetFlag(_settlement.NationName);
            Flag.Position = VecUtils.ToGDVec2(cfg.FlagCfg.Position);
            Flag.Scale = VecUtils.ToGDVec2(cfg.FlagCfg.Scale);
            Flag.ShowBehindParent = cfg.FlagCfg.Behind;
            Flag.Material = flagMat;
            flagMat.SetShaderParameter("flagpole", cfg.FlagCfg.Flagpole);
        }
        else if (data.NationType == NationTypes.Native)
        {
            Flag.QueueFree();

            if (data.SettlType == SettlTypes.LandingPlace)
            {
                Texture = OmResources.ResSettlements.GetLocusTexture(SettlTypes.LandingPlace, "landingPlace");
            }
            else
            {
                Texture = OmResources.ResNatives.GetLocusNativeSettlTexture();
            }

        }
        // Must run after the texture is chosen, because the scale is derived from it.
        Scale = GFabrica.GetRelativeScaleX(Texture, data.LocusScale);

        if(_settlement.PortCoor == VecInt2.None)
        {
            PortButton.QueueFree();
            HasPort = false;
            return;
        }

        System.Numerics.Vector2 portPos = mundi.Terra.CellCenter(_settlement.PortCoor);
        // Moves the button a quarter of the way from the port cell toward the settlement cell:
        // port centre (100,0) and settlement (0,0) give (75,0).
        portPos += .25f * (mundi.Terra.CellCenter(_settlement.Coor) - portPos);
        // The button is a child of this sprite, so the world offset is converted to local space:
        // an offset of 75 with Scale.X 0.5 becomes 150.
        PortButton.Position = ((portPos.ToGDVec2() - Position) / Scale.X);
        Godot.Vector2 buttonScale = GFabrica.GetRelativeScaleX(PortButton.TextureNormal, .12f);
        // Dividing by the parent's scale cancels the scaling the button inherits from this sprite.
        PortButton.Scale = buttonScale * new Godot.Vector2(1/Scale.X, 1/Scale.Y);

        PortButton.Toggled += (p) => OnPortFleet(p);
        // Stays disabled until a focal fleet reaches the port cell.
        PortButton.Disabled = true;
    }

    private void ChangeFleetPortState(FleetPortState state)
    {
        switch(state)
        {
            case FleetPortState.OutBay:
                PortButton.Disabled = true;
                break;
            case FleetPortState.InBay:
                PortButton.Disabled = false;
                // The NoSignal setters change the pressed look without raising Toggled, so
                // OnPortFleet does not call EnterPort or LeavePort again.
                PortButton.SetPressedNoSignal(false);
                break;
            case FleetPortState.Ported:
                PortButton.Disabled = false;
                PortButton.SetPressedNoSignal(true);
                LocusSettlLayer.SetPause(true);
                break;
        }
    }

    public void SetFocalUnit(AUnit unit)
    {
        if(unit is Fleet f)
        {
            if (!HasPort)
                return;

            // Unsubscribes from the previous fleet so its events stop driving this button; a unit
            // that is not a fleet leaves the current subscription in place.
            if (FocalFleet is not null)
            {
                FocalFleet.OnNewCell -= SgnlFocalFleetNewCell;
                FocalFleet.OnSailingModeChanged -= SgnlSailingModeChanged;
            }

            FocalFleet = f;

            FocalFleet.OnNewCell += SgnlFocalFleetNewCell;
            FocalFleet.OnSailingModeChanged += SgnlSailingModeChanged;
            // Runs the handler at once with the mode unchanged, so the button matches the fleet's
            // current state without waiting for an event.
            SgnlSailingModeChanged(f, new(f.SailingMode, f.SailingMode));
        }
    }
    /// <summary>
    /// Only switches between InBay and OutBay; the Ported state is set by the sailing-mode handler.
    /// </summary>
    public void SgnlFocalFleetNewCell()
    {
        if (FocalFleet.Coor == _settlement.PortCoor)
        {
            ChangeFleetPortState(FleetPortState.InBay);
        }
        else
        {
            ChangeFleetPortState(FleetPortState.OutBay);
        }
    }
    public void SgnlSailingModeChanged(object sender, Fleet.SailingModeChangedEventArgs e)
    {
        // In port on this settlement's port cell counts as ported; otherwise the button state
        // follows whether the fleet lies on the port cell.
        if (FocalFleet.SailingMode == SailingModes.InPort && FocalFleet.Coor == _settlement.PortCoor)
        {
            ChangeFleetPortState(FleetPortState.Ported);
        }
        else
        {
            if (FocalFleet.Coor == _settlement.PortCoor)
            {
                ChangeFleetPortState(FleetPortState.InBay);
            }
            else
            {
                ChangeFleetPortState(FleetPortState.OutBay);
            }
        }
    }

    private void OnPortFleet(bool pressed)
    {
        if (pressed)
        {
            // Toggling is only possible while the button is enabled, which requires the fleet to
            // be on the port cell.
            FocalFleet.EnterPort();
        }
        else
        {
            FocalFleet.LeavePort();
        }
    }

    /// <summary>
    /// Detaches the handlers so the fleet stops calling into this settlement.
    /// </summary>
    public void DisposeSettl()
    {
        if (FocalFleet is not null)
        {
            FocalFleet.OnNewCell -= SgnlFocalFleetNewCell;
            FocalFleet.OnSailingModeChanged -= SgnlSailingModeChanged;
        }
    }
}
