/*
 * Shows and controls the sailing state of one focused fleet in a Godot widget. _Ready finds the
 * child buttons and hooks up their Toggled signals. ConnectNodes must then supply Tempus and
 * SetFocalFleet must attach a fleet, because the handlers for pressed buttons use _fleet and the
 * coastal and route handlers use Tempus. Fleet events update the display: sail changes swap the
 * icon texture, route changes show or hide the route button, and cell or mode changes refresh the
 * buttons. The buttons act like radio buttons, where a press changes the fleet's mode and an
 * unpress is silently undone.
 */
using Godot;
using MechanicaMundi;

namespace ImagoMundi;

public partial class SailingPie2 : TextureRect
{
    private UiImagoMundi _UiImagoMundi;
    private Tempus Tempus;
    private UiLocus _UiLocus;
    private Fleet _fleet;
    private TextureRect FleetIcon;
    private TextureButton bt_course;
    private TextureButton bt_inRoute;
    private TextureButton bt_anchor;
    private TextureButton bt_coastal;
    private Vector2 position_offset;

    /// <summary>
    /// UpdateSailsState picks one of these editor-assigned textures based on the fleet's sail
    /// setting.
    /// </summary>
    [Export] private Texture2D off_sails_tex;
    [Export] private Texture2D reefs_sails_tex;
    [Export] private Texture2D full_sails_tex;
    
    public override void _Ready()
    {
        // The casts throw if a child node is not of the expected type.
        FleetIcon = (TextureRect)GetNode("FleetIcon");
        bt_course = (TextureButton)GetNode("bt_course");
        bt_inRoute = (TextureButton)GetNode("bt_inRoute");
        bt_anchor = (TextureButton)GetNode("bt_anchor");
        bt_coastal = (TextureButton)GetNode("bt_coastal");

        // Toggled passes the new pressed state, which each handler uses to tell a press from an
        // unpress.
        bt_course.Toggled += p => OnActivateCourse(p);
        bt_coastal.Toggled += p => OnActivateCoastalSailing(p);
        bt_inRoute.Toggled += p => OnActivateRoute(p);
        bt_anchor.Toggled += p => OnAnchor(p);
    }



    #region CONNECTING NODES

    /// <summary>
    /// The route and coastal handlers call Tempus, so this must run before either button can be
    /// used.
    /// </summary>
    public void ConnectNodes(UiLocus uiLocus, Tempus tempus)
    {
        _UiLocus = uiLocus;
        this.Tempus = tempus;
    }

    #endregion


    #region UI

    public void SetFocalFleet(Fleet fleet)
    {
        // _fleet is null on the first call. Detaching from the previous fleet stops its events
        // from changing this widget after focus moves.
        if (_fleet != null)
        {
            _fleet.OnSetSails -= SgnlSetSails;
            _fleet.OnRouteChanged -= SgnlRouteChanged;
            _fleet.OnNewCell -= SgnlNewCell;
            _fleet.OnSailingModeChanged -= SgnlSailingModeChanged;
        }

        _fleet = fleet;

        // fleet must not be null, since it is subscribed to and read at once.
        _fleet.OnSetSails += SgnlSetSails;
        _fleet.OnRouteChanged += SgnlRouteChanged;
        _fleet.OnNewCell += SgnlNewCell;
        _fleet.OnSailingModeChanged += SgnlSailingModeChanged;

        // Syncs the icon and the route button at once. The mode buttons stay as they are until the
        // next mode-change event.
        UpdateSailsState();
        SgnlRouteChanged();
    }

    private void UpdateSailsState()
    {
        switch (_fleet.Sails)
        {
            // Anchor leaves the icon as it was.
            case Sails.Anchor:
                break;
            case Sails.Drift:
            case Sails.None:
                FleetIcon.Texture = off_sails_tex;
                break;
            case Sails.ReefSails:
                FleetIcon.Texture = reefs_sails_tex;
                break;
            case Sails.FullSails:
                FleetIcon.Texture = full_sails_tex;
                break;
        }
    }


    /// <summary>
    /// Clears all four buttons without signals so that the On handlers are not re-entered, then
    /// presses only the button matching the new mode. The anchor button is never pressed here.
    /// </summary>
    public void SgnlSailingModeChanged(object sender, Fleet.SailingModeChangedEventArgs e)
    {
        // Update Sailing Mode
        bt_course.SetPressedNoSignal(false);
        bt_inRoute.SetPressedNoSignal(false);
        bt_coastal.SetPressedNoSignal(false);
        bt_anchor.SetPressedNoSignal(false);
        
        // In port the whole widget is hidden and returns before the sailing area is checked, so
        // button visibility is refreshed only for modes at sea.
        if (_fleet.SailingMode == SailingModes.InPort)
        {
            Hide();
            return;
        }
        else
            Show();
        
        if (_fleet.SailingMode == SailingModes.Course)
        {
            bt_course.SetPressedNoSignal(true);
        }

        if (_fleet.SailingMode == SailingModes.InRoute)
        {
            bt_inRoute.SetPressedNoSignal(true);
        }
        else if (_fleet.SailingMode == SailingModes.CoastalSailing)
        {
            bt_coastal.SetPressedNoSignal(true);
        }

        // This call only shows buttons, so hiding is left to SgnlNewCell.
        UpdateSailingArea();
    }

    public void SgnlSetSails()
    {
        UpdateSailsState();
    }

    public void SgnlNewCell()
    {
        // Both area buttons are hidden first because UpdateSailingArea only ever shows them;
        // without this they would stay visible after leaving a bay or coastal waters.
        bt_anchor.Hide();
        bt_coastal.Hide();

        UpdateSailingArea();
    }

    private void UpdateSailingArea()
    {
        // A bay (a port cell) allows anchoring and coastal sailing; coastal waters allow coastal
        // sailing only; any other area leaves both hidden.
        if (_fleet.SailingArea == SailingAreas.Bay)
        {
            bt_anchor.Show();
            bt_coastal.Show();
        }
        
        if (_fleet.SailingArea == SailingAreas.Coastal)
        {
            bt_coastal.Show();
        }
    }

    /// <summary>
    /// The route button is offered only while the fleet has a non-empty route.
    /// </summary>
    public void SgnlRouteChanged()
    {
        if (_fleet.Route.IsEmpty)
        {
            bt_inRoute.Hide();
            return;
        }

        bt_inRoute.Show();
    }

    /// <summary>
    /// Unpressing the active button re-presses it silently, so one mode button always stays
    /// selected.
    /// </summary>
    private void OnActivateCourse(bool pressed)
    {
        if (pressed)
        {
            // The autopilot is stopped before every manual mode change.
            _fleet.AutoPilot.Stop();
            _fleet.ChangeSailingMode(SailingModes.Course);
        }
        else
            bt_course.SetPressedNoSignal(true);
    }

    private void OnActivateCoastalSailing(bool pressed)
    {
        if (pressed)
        {
            bt_course.SetPressedNoSignal(false);
            bt_inRoute.SetPressedNoSignal(false);
            bt_anchor.SetPressedNoSignal(false);
            _fleet.AutoPilot.Stop();
            _fleet.ActivateCoastalSailing();
            // Coastal sailing pauses time and disables play; OnActivateRoute resumes time and
            // re-enables play.
            Tempus.SetPause(true);
            Tempus.PlayDisable(true);
        }
        else
            bt_coastal.SetPressedNoSignal(true);
    }

    private void OnActivateRoute(bool pressed)
    {
        if (pressed)
        {
            _fleet.AutoPilot.Stop();
            _fleet.ActivateRoute();
            Tempus.SetPause(false);
            Tempus.PlayDisable(false);
        }
        else
             bt_inRoute.SetPressedNoSignal(true);
    }

    private void OnAnchor(bool pressed)
    {
        if (pressed)
        {
            _fleet.AutoPilot.Stop();
            // Anchoring sets no sailing mode itself; it goes through EnterPort.
            _fleet.EnterPort();
        }
        else
            bt_anchor.SetPressedNoSignal(true);
    }

    #endregion
}
