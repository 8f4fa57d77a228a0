/*
 * Turns a ring of toggle buttons and a central button into a control panel for the focal fleet,
 * both showing and changing its sailing state. _Ready finds the child buttons and wires their
 * toggles, and ConnectNodes must then supply NavigationLayer and Tempus before SetFocalFleet or
 * the route, rule and mode handlers use them. SetFocalFleet moves the fleet event subscriptions to
 * the new fleet and replays the handlers so the buttons match it. Button states are written with
 * SetPressedNoSignal, so syncing the display never re-enters the toggle handlers.
 */
using Godot;
using MechanicaMundi;
using static MechanicaMundi.Fleet;

namespace ImagoMundi
{
    public partial class PortolanPie : TextureRect
    {
        /// <summary>
        /// Central-button icons: the three sail textures are chosen by SgnlSetSails and the
        /// settlement textures by UpdateCentralTexture.
        /// </summary>
        [Export] Texture2D off_sails_tex;
        [Export] Texture2D reef_sails_tex;
        [Export] Texture2D full_sails_tex;
        [Export] Texture2D fort_tex;
        [Export] Texture2D fort_hover_tex;
        [Export] Texture2D village_tex;
        [Export] Texture2D village_hover_tex;
        [Export] Texture2D bay_tex;
        [Export] Texture2D bay_hover_tex;
        [Export] Texture2D city_tex;
        [Export] Texture2D city_hover_tex;
        Tempus Tempus;
        NavigationLayer NavigationLayer;
        TextureButton bt_course;
        TextureButton bt_inRoute;
        TextureButton bt_coastal;
        TextureButton bt_anchor;
        TextureButton bt_set_route;
        TextureButton bt_del_route;
        TextureButton bt_rule;
        TextureButton bt_homeWay;
        Button bt_center;
        ButtonGroup btGroup = new ButtonGroup();
        /// <summary>
        /// Null until SetFocalFleet runs; the handlers read it without a null check, so a fleet
        /// must be set before any button is used.
        /// </summary>
        Fleet _fleet;
        public override void _Ready()
        {
            bt_center = GetNode<Button>("bt_center");
            bt_course = GetNode<TextureButton>("bt_course");
            bt_inRoute = GetNode<TextureButton>("bt_inRoute");
            bt_coastal = GetNode<TextureButton>("bt_coastal");
            bt_anchor = GetNode<TextureButton>("bt_anchor");
            // Each mode handler acts only on a press; an unpress re-presses the button, so a
            // pressed mode button cannot be switched off by clicking it.
            bt_course.Toggled += (p) => OnActivateCourse(p);
            bt_coastal.Toggled += (p) => OnActivateCoastalSailing(p);
            bt_inRoute.Toggled += (p) => OnActivateRoute(p);
            bt_anchor.Toggled += (p) => OnAnchor(p);
            bt_set_route = GetNode<TextureButton>("bt_set_route");
            bt_del_route = GetNode<TextureButton>("bt_del_route");
            bt_rule = GetNode<TextureButton>("bt_rule");
            bt_homeWay = GetNode<TextureButton>("bt_homeWay");
            // The toggled value is ignored, so pressing and unpressing both go to
            // ChangeState(Route), which leaves bt_set_route pressed.
            bt_set_route.Toggled += (p) => ChangeState(State.Route);
            bt_del_route.Pressed += OnDeleteRoute;
            bt_rule.Toggled += (p) => ChangeState(State.Rule);
        }
        public void ConnectNodes(NavigationLayer navigationLayer, Tempus tempus)
        {
            Tempus = tempus;
            SetDefault();
            NavigationLayer = navigationLayer;
            // The lambda reads the NavigationLayer field each time the event fires and forwards
            // the pressed state to ShowHomeRoute.
            bt_homeWay.Toggled += (p) => NavigationLayer.ShowHomeRoute(p);
        }
        /// <summary>
        /// Unpresses the route-editing and rule buttons without raising Toggled, so their handlers
        /// do not run.
        /// </summary>
        private void SetDefault()
        {
            bt_set_route.SetPressedNoSignal(false);
            bt_rule.SetPressedNoSignal(false);
        }
        public void SetFocalFleet(Fleet fleet)
        {
            SetDefault();
            // On the first call there is no previous fleet; later calls unsubscribe the old fleet
            // so its events stop updating this panel.
            if (_fleet != null)
            {
                _fleet.OnSetSails -= SgnlSetSails;
                _fleet.OnNewCell -= SgnlNewCell;
                _fleet.OnRouteChanged -= SgnlRouteChanged;
                _fleet.OnSailingModeChanged -= SgnlSailingModeChanged;
            }
            _fleet = fleet;

            _fleet.OnSetSails += SgnlSetSails;
            _fleet.OnNewCell += SgnlNewCell;
            _fleet.OnRouteChanged += SgnlRouteChanged;
            _fleet.OnSailingModeChanged += SgnlSailingModeChanged;
            // These calls sync the buttons and icon to the new fleet, because no event is raised
            // on selection. The harbour icon is shown only for a fleet in port.
            SgnlRouteChanged();
            SgnlNewCell();
            // The current mode is passed as both old and new value because the handler reads
            // _fleet.SailingMode, not the event args.
            SgnlSailingModeChanged(fleet, new(fleet.SailingMode, fleet.SailingMode));
        }
        private void ChangeState(State state)
        {
            // Clearing both buttons first and then pressing one keeps at most one of route and
            // rule pressed.
            SetDefault();
            switch (state)
            {
                case State.Course:
                    NavigationLayer.ChangeState(NavigationLayer.State.Course);
                    break;
                case State.Route:
                    bt_set_route.SetPressedNoSignal(true);
                    NavigationLayer.ChangeState(NavigationLayer.State.Route);
                    break;
                case State.Rule:
                    bt_rule.SetPressedNoSignal(true);
                    NavigationLayer.ChangeState(NavigationLayer.State.Rule);
                    break;
            }
        }
        void OnDeleteRoute()
        {
            // After the route is cleared the navigation layer goes back to plain course editing.
            _fleet.ClearRoute();
            NavigationLayer.ChangeState(NavigationLayer.State.Course);
        }
        /// <summary>
        /// Drifting shares the furled-sails icon with the anchor.
        /// </summary>
        public void SgnlSetSails()
        {
            switch (_fleet.Sails)
            {
                case Sails.Anchor:
                case Sails.Drift:
                    bt_center.Icon = off_sails_tex;
                    break;
                case Sails.ReefSails:
                    bt_center.Icon = reef_sails_tex;
                    break;
                case Sails.FullSails:
                    bt_center.Icon = full_sails_tex;
                    break;
            }
        }
        public void SgnlNewCell()
        {
            // Both buttons are hidden first so that leaving a bay or the coast hides them;
            // UpdateSailingArea shows them again where allowed.
            bt_anchor.Hide();
            bt_coastal.Hide();
            UpdateSailingArea();
        }
        void UpdateSailingArea()
        {
            // A bay (a port cell) allows anchoring and coastal sailing. Coastal waters allow only
            // coastal sailing.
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
        public void SgnlSailingModeChanged(object sender, SailingModeChangedEventArgs e)
        {
            // The sail icon is set first; in InPort mode UpdateCentralTexture runs afterwards, so
            // the settlement icon replaces the sail icon.
            SgnlSetSails();
            // All four mode buttons are cleared, then the one matching the mode is pressed; InPort
            // presses none.
            bt_course.SetPressedNoSignal(false);
            bt_inRoute.SetPressedNoSignal(false);
            bt_coastal.SetPressedNoSignal(false);
            bt_anchor.SetPressedNoSignal(false);
            if (_fleet.SailingMode == SailingModes.Course)
            {
                bt_course.SetPressedNoSignal(true);
                // Only Course mode also switches the navigation layer, here into Course state.
                NavigationLayer.ChangeState(NavigationLayer.State.Course);
            }
            else if (_fleet.SailingMode == SailingModes.InRoute)
            {
                bt_inRoute.SetPressedNoSignal(true);
            }
            else if (_fleet.SailingMode == SailingModes.CoastalSailing)
            {
                bt_coastal.SetPressedNoSignal(true);
            }
            else if (_fleet.SailingMode == SailingModes.InPort)
            {
                UpdateCentralTexture();
            }
        }
        public void SgnlRouteChanged()
        {
            // A route change ends route editing, and bt_inRoute is shown only while the route has
            // entries.
            bt_set_route.SetPressedNoSignal(false);
            if (_fleet.Route.IsEmpty) bt_inRoute.Hide();
            else bt_inRoute.Show();
        }
        /// <summary>
        /// Only City, Fort, Village and LandingPlace change the icon. Any other type keeps the previous
        /// icon.
        /// </summary>
        void UpdateCentralTexture()
        {
            // Read only in InPort mode, where the fleet lies in a bay settlement.
            Settlement settlement = _fleet.BaySettlement;
            if (settlement.SettlType == SettlTypes.City)
            {
                bt_center.Icon = city_tex;
            }
            if (settlement.SettlType == SettlTypes.Fort)
            {
                bt_center.Icon = fort_tex;
            }
            if (settlement.SettlType == SettlTypes.Village)
            {
                bt_center.Icon = village_tex;
            }
            if (settlement.SettlType == SettlTypes.LandingPlace)
            {
                bt_center.Icon = bay_tex;
            }
        }
        void OnActivateCourse(bool pressed)
        {
            if (pressed) {
                // The autopilot is stopped before the mode change; unlike coastal and route
                // sailing, this path leaves Tempus untouched.
                _fleet.AutoPilot.Stop();
                _fleet.ChangeSailingMode(SailingModes.Course);
            }
            else
            {
                bt_course.SetPressedNoSignal(true);
            }
        }
        void OnActivateCoastalSailing(bool pressed)
        {
            if (pressed)
            {
                _fleet.AutoPilot.Stop();
                _fleet.ActivateCoastalSailing();
                // Starting coastal sailing unpauses time and calls PlayDisable(false) so the fleet
                // moves at once.
                Tempus.SetPause(false);
                Tempus.PlayDisable(false);
            }
            else
            {
                bt_coastal.SetPressedNoSignal(true);
            }
        }
        void OnActivateRoute(bool pressed)
        {
            if (pressed)
            {
                _fleet.AutoPilot.Stop();
                _fleet.ActivateRoute();
                // Route sailing unpauses time and calls PlayDisable(false) in the same way as
                // coastal sailing.
                Tempus.SetPause(false);
                Tempus.PlayDisable(false);
            }
            else
            {
                bt_inRoute.SetPressedNoSignal(true);
            }
        }
        void OnAnchor(bool pressed)
        {
            if (pressed)
            {
                _fleet.AutoPilot.Stop();
                // Entering port changes no Tempus state; the icon then follows from the InPort
                // branch of SgnlSailingModeChanged.
                _fleet.EnterPort();
            }
            else
            {
                bt_anchor.SetPressedNoSignal(true);
            }
        }
        /// <summary>
        /// The panel's own states; ChangeState maps each one to the matching NavigationLayer.State.
        /// </summary>
        enum State { Course, Route, Rule }
    }
}
