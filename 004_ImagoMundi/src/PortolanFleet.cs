/*
 * Draws one fleet on the navigation map and turns mouse input into course and route orders for it.
 * Init binds a Terra and a Fleet, removes handlers from any earlier fleet, subscribes to the new
 * fleet's events and sizes the sprites from the ship texture. The fleet's events then redraw the
 * route line with its sector markers and running-time labels, or the home route. ChangeState sets
 * the input mode that _UnhandledInput serves: in SetCourse the mouse aims an arrow near the ship
 * and a left click sets the course, and in SetRoute a click on an allowed cell asks the Navigator
 * for a deferred path that is appended as a new sector. Input and per-frame tracking run only
 * after Activate(true), and ConnectNodes must have been called before a course is set.
 */
using Godot;
using GodotUtils;
using HexTerra;
using MechanicaMundi;
using Newtonsoft.Json.Linq;
using OmResources;
using System.Collections.Generic;
using Utils;

namespace ImagoMundi;

public partial class PortolanFleet : Node2D
{
    /// <summary>
    /// Idle matches neither branch in _UnhandledInput, so clicks and mouse moves are ignored;
    /// SetCourse shows the candidate arrow and SetRoute shows the cursor sprite.
    /// </summary>
    public enum State {  Idle, SetCourse, SetRoute }

    NavigationLayer NavigationLayer;
    Sprite2D FleetSprite;
    Sprite2D courseArrow;
    Sprite2D new_courseArrow;
    Sprite2D cursor_sprt;
    Label InfoLabel;
    Line2D RouteLine;
    Line2D HomeLine;

    /// <summary>
    /// Init recomputes this as two cell widths divided by the sprite's x scale, e.g. cell width 32
    /// and scale 0.5 give 128.
    /// </summary>
    float courseArrowDistance = 64;
    float lastRoutePointSelectRadius = 8;

    State currentState;
    /// <summary>
    /// ScaleFleetSprite multiplies this stored value, not the current scale, so repeated zoom calls
    /// do not compound.
    /// </summary>
    Vector2 initialFleetScale = Vector2.Zero;

    // Terra
    Terra Terra;

    // Fleet
    Fleet _fleet;
    Navigator Navigator => _fleet.Navigator;

    // State
    bool fleetActive;
    /// <summary>
    /// Updated by CheckForbidden on every mouse move in SetRoute; while true, clicks add no route
    /// point.
    /// </summary>
    bool forbidden;

    // Data
    readonly List<Sprite2D> RouteSprites = new();
    /// <summary>
    /// Holds nodes duplicated by DisplayRoute, one marker and one label per sector;
    /// ClearRouteSprites frees them all before each redraw.
    /// </summary>
    readonly List<Label> InfoLabels = new();

    public override void _Ready()
    {
        FleetSprite = GetNode<Sprite2D>("FleetSprite");
        courseArrow = GetNode<Sprite2D>("FleetSprite/courseArrow");
        new_courseArrow = GetNode<Sprite2D>("FleetSprite/new_courseArrow");
        cursor_sprt = GetNode<Sprite2D>("cursor_sprt");
        InfoLabel = GetNode<Label>("lb_info");
        RouteLine = GetNode<Line2D>("route_line");
        HomeLine = GetNode<Line2D>("home_line");

        new_courseArrow.Hide();
        InfoLabel.Hide();
        cursor_sprt.Hide();
        RouteLine.Hide();
        HomeLine.Hide();
    }

    public void ConnectNodes(NavigationLayer navigationLayer) { NavigationLayer = navigationLayer; }
    /// <summary>
    /// Can be called again with another fleet; the old handlers are removed first so a former fleet
    /// no longer redraws this node.
    /// </summary>
    public void Init(Terra terra, Fleet fleet)
    {
        Terra = terra;
        // The template label sits on the home port cell and carries the home route text written by
        // DisplayHomeRoute.
        InfoLabel.Position = terra.CellCenter(fleet.Adelantado.HomePort.PortCoor).ToGDVec2();

        // Signals
        if (_fleet != null)
        {
            _fleet.OnNewCell -= SgnlNewCell;
            _fleet.OnSailingModeChanged -= SgnlSailingModeChanged;
            _fleet.OnRouteChanged -= SgnlRouteChanged;
            _fleet.OnHomeRouteUpdated -= SgnlHomeRouteUpdated;
        }

        _fleet = fleet;

        _fleet.OnNewCell += SgnlNewCell;
        _fleet.OnSailingModeChanged += SgnlSailingModeChanged;
        _fleet.OnRouteChanged += SgnlRouteChanged;
        _fleet.OnHomeRouteUpdated += SgnlHomeRouteUpdated;

        // Setup FleetSprite
        Texture2D tex = ResUnits.GetPortolanShip(fleet.Ships[0].ShipType);
        FleetSprite.Texture = tex;
        FleetSprite.Position = fleet.Position.ToGDVec2();
        // Integer division of the texture height lifts the drawing, e.g. a 64-pixel texture gives
        // an offset of -16.
        FleetSprite.Offset = new Vector2(0, -tex.GetHeight() / 4);

        // Inital FleetSprite scale
        initialFleetScale = GFabrica.GetRelativeScaleX(tex, 0.5f);
        FleetSprite.Scale = initialFleetScale;

        // Navigator arrow
        courseArrowDistance = 2f * terra.CellSize.X / FleetSprite.Scale.X;
        // Puts the arrow just above the ship, half the ship height plus half the arrow height;
        // new_courseArrow reuses courseArrow's texture height.
        courseArrow.Offset = new Vector2(0, -tex.GetHeight() / 2 - courseArrow.Texture.GetHeight() / 2);
        new_courseArrow.Offset = new Vector2(0, -tex.GetHeight() / 2 - courseArrow.Texture.GetHeight() / 2);

        cursor_sprt.Scale = GFabrica.GetRelativeScaleX(cursor_sprt.Texture, 0.5f);
        lastRoutePointSelectRadius = Terra.CellSize.X / 2;

        // Display route
        DisplayRoute();
    }

    /// <summary>
    /// Stays inactive when no fleet is bound, even if activate is true.
    /// </summary>
    public void Activate(bool activate)  { if( activate && _fleet != null ) fleetActive = true; else fleetActive = false; }

    #region ChangeState ----------------------------------------------------------------------------------------------------------------------------------------------
    void SetDefault()
    {
        new_courseArrow.Hide();
        cursor_sprt.Hide();
    }
    /// <summary>
    /// Hides both mode overlays first, then shows only the one for the new state.
    /// </summary>
    public void ChangeState(State state)
    {
        SetDefault();

        currentState = state;
        switch (state)
        {
            case State.SetCourse:   new_courseArrow.Show(); break;
            case State.SetRoute:    cursor_sprt.Show(); break;
            default: break;
        }
    }
    #endregion

    #region Signals ----------------------------------------------------------------------------------------------------------------------------------------------
    public void SgnlNewCell()
    {
        // While sailing with a route, sector 0 is replanned from the current cell to that sector's
        // end, and the result arrives later through UpdateSector0; this branch does not call
        // DisplayRoute itself.
        if( _fleet.SailingMode != SailingModes.InPort && !_fleet.Route.IsEmpty )
        {
            Navigator.GetFleetDeferredRoute(_fleet.Coor, _fleet.Route.GetSectorEndCoor(0), (route) => UpdateSector0(route)); 
        }
        else
        {
            DisplayRoute();
        }
    }
    /// <summary>
    /// Entering Course mode puts the view straight into SetCourse so the candidate arrow appears.
    /// </summary>
    public void SgnlSailingModeChanged(object sender, Fleet.SailingModeChangedEventArgs e)
    {
        if( _fleet.SailingMode == SailingModes.Course )
            ChangeState(State.SetCourse);
    }
    public void UpdateSector0(Route route) { _fleet.UpdateSector0(route); }
    public void SgnlRouteChanged() { DisplayRoute(); }
    public void SgnlHomeRouteUpdated() { DisplayHomeRoute(); }
    #endregion

    #region Commands ---------------------------------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Setting a course also unpauses the navigation layer and re-enables play.
    /// </summary>
    void SetCourse(float course)
    {
        _fleet.SetCourse(course);
        NavigationLayer.SetPause(false);
        NavigationLayer.PlayDisable(false);

    }

    public void UpdateRoute() {  DisplayRoute(); }
    /// <summary>
    /// The new sector starts at the end of the existing route, or at the fleet's cell when there is
    /// none, so sectors chain. The state returns to Idle at once, before AddSector receives the
    /// deferred route.
    /// </summary>
    public void AddRoutePoint(System.Numerics.Vector2 point)
    {
        Utils.VecInt2 stCoor = _fleet.Coor;
        Utils.VecInt2 finCoor = Terra.CoorFromPoint(point);

        if( !_fleet.Route.IsEmpty )
            stCoor = _fleet.Route.GetEndCoor();

        Navigator.GetFleetDeferredRoute(stCoor, finCoor, AddSector);
        ChangeState(State.Idle);
    }
    public void AddSector(Route route)
    {
        _fleet.AddRoute(route);
        DisplayRoute();
    }
    public void DeleteLastSector() { _fleet.RemoveLastRouteSector(); }

    // Display route
    void AddRouteSprite(Vector2 pos)
    {
        // Copies the cursor sprite so markers share its texture and scale; white replaces the red
        // or green tint it may carry from CheckForbidden.
        Sprite2D routeSprite = (Sprite2D)cursor_sprt.Duplicate();
        routeSprite.Position = pos;
        routeSprite.Modulate = Colors.White;
        routeSprite.Show();
        AddChild(routeSprite);
        RouteSprites.Add(routeSprite);
    }
    void AddInfoLabel(float distance, float time, Vector2 pos)
    {
        Label infoLabel = (Label)InfoLabel.Duplicate();
        infoLabel.Show();
        // Shows the cumulative time with one decimal, e.g. 2.35 becomes "2.4d".
        infoLabel.Text = $"{time:F1}d";
        infoLabel.Position = pos;
        AddChild(infoLabel);
        InfoLabels.Add(infoLabel);
    }
    /// <summary>
    /// The line starts at the fleet's cell and then follows each sector's points; after each sector
    /// a marker and a label go at its end with running totals, e.g. sectors of 1.5 and 2.0 days are
    /// labelled 1.5d and 3.5d.
    /// </summary>
    void DisplayRoute()
    {
        ClearRouteSprites();
        if( _fleet.Route.IsEmpty )
            return;

        RouteLine.Visible = true;
        RouteLine.AddPoint(Terra.CellCenter(_fleet.Coor).ToGDVec2());

        float dist = 0;
        float time = 0;

        for( int i = 0; i < _fleet.Route.SectorsCount; ++i )
        {
            var points = _fleet.Route.GetSectorPoints(i);
            for( int j = 0; j < points.Count; ++j )
            {
                Vector2 pos = Terra.CellCenter(points[j].Coor).ToGDVec2();
                RouteLine.AddPoint(pos);
            }

            Vector2 spPos = Terra.CellCenter(_fleet.Route.GetSectorEndCoor(i)).ToGDVec2();
            (float sectorDist, float sectorTime) = _fleet.Route.GetSectorInfo(i);
            dist += sectorDist;
            time += sectorTime;
            AddInfoLabel(dist, time, spPos);
            AddRouteSprite(spPos);
        }
        
    }
    void ClearRouteSprites()
    {
        // Clearing and hiding the line first means an empty route leaves nothing drawn.
        RouteLine.ClearPoints();
        RouteLine.Hide();

        foreach( var v in RouteSprites )
            v.QueueFree();
        RouteSprites.Clear();

        foreach( var v in InfoLabels )
            v.QueueFree();
        InfoLabels.Clear();
    }
    public void ShowHomeRoute(bool show)
    {
        // The template label holds the home route text, so it is toggled together with the line.
        HomeLine.Visible = show;
        InfoLabel.Visible = show;
    }
    public void ScaleFleetSprite(float newScale) { FleetSprite.Scale = initialFleetScale * newScale; }
    /// <summary>
    /// Draws only sector 0 of the home route and writes text such as "3.0d (12.5ml)"; on an empty
    /// route the line is cleared but the label keeps its old text.
    /// </summary>
    void DisplayHomeRoute()
    {
        HomeLine.ClearPoints();
        if( _fleet.HomeRoute.IsEmpty )
            return;

        HomeLine.AddPoint(Terra.CellCenter(_fleet.Coor).ToGDVec2());
        var points = _fleet.HomeRoute.GetSectorPoints(0);
        for( int j = 0; j < points.Count; ++j )
        {
            Vector2 pos = Terra.CellCenter(points[j].Coor).ToGDVec2();
            HomeLine.AddPoint(pos);
        }

        (float sectorDist, float sectorTime) = _fleet.HomeRoute.GetSectorInfo(0);
        InfoLabel.Text = $"{sectorTime:F1}d ({sectorDist:F1}ml)";
    }
    #endregion

    #region Inputs -----------------------------------------------------------------------------------------------------------------------------------------------
    public override void _UnhandledInput(InputEvent @event)
    {
        if( !fleetActive )
            return;

        if( currentState == State.SetCourse )
        {
            if( @event is InputEventMouseMotion )
            {
                // Offset from fleet to mouse in world units; past courseArrowDistance the arrow
                // hides, so a click far from the ship sets nothing.
                System.Numerics.Vector2 newPos = GetGlobalMousePosition().FromGDVec2() - _fleet.Position;
                if( newPos.Length() <= courseArrowDistance )
                {
                    new_courseArrow.Show();
                    new_courseArrow.RotationDegrees = Compass.CourseFromVector(newPos);
                }
                else
                    new_courseArrow.Hide();
            }

            if( new_courseArrow.Visible && MouseInp.LeftClick(@event) )
            {
                // The arrow's current rotation in degrees is used directly as the course.
                SetCourse(new_courseArrow.RotationDegrees);
            }
        }

        if( currentState == State.SetRoute )
        {
            if( @event is InputEventMouseMotion )
            {
                Vector2 gpos = GetGlobalMousePosition();
                cursor_sprt.Position = gpos;
                CheckForbidden(gpos);
            }

            else if( !forbidden && MouseInp.LeftClick(@event) )
            {
                // A click relies on the forbidden flag from the latest mouse move, and a point
                // outside the map is ignored.
                System.Numerics.Vector2 globalMousePos = GetGlobalMousePosition().FromGDVec2();
                if( Terra.IsPointInMap(globalMousePos) )
                {
                    AddRoutePoint(globalMousePos);
                }
            }
        }
    }
    /// <summary>
    /// Starts as forbidden with a red cursor and turns green only for an allowed cell; a point off
    /// the map stays red.
    /// </summary>
    void CheckForbidden(Vector2 pos)
    {
        cursor_sprt.Show();
        cursor_sprt.Modulate = Colors.Red;
        forbidden = true;

        VecInt2 coor = Terra.CoorFromPoint(pos.FromGDVec2());
        if( coor == VecInt2.None )
        {
            return;
        }

        // && binds tighter than ||, so a cell is allowed when it is sea, or when it is neither
        // known to the Navigator nor a horizon shore.
        if( Terra.IsSeaRegion(coor) || !Navigator.IsCognita(coor) && !Navigator.IsHorizonShore(coor) )
        {
            forbidden = false;
            cursor_sprt.Modulate = Colors.Green;
        }
    }
    #endregion

    #region Update -----------------------------------------------------------------------------------------------------------------------------------------------
    public override void _Process(double delta)
    {
        if( fleetActive )
            UpdatePosition();
    }
    /// <summary>
    /// Copies the fleet's position and course each frame.
    /// </summary>
    void UpdatePosition()
    {
        FleetSprite.Position =_fleet.Position.ToGDVec2();
        courseArrow.RotationDegrees = _fleet.Course;
        FlipSprite();
    }
    void FlipSprite()
    {
        // Courses below 180 degrees draw unflipped, 180 and above are mirrored, e.g. 90 and 270
        // face opposite ways.
        if( _fleet.Course < 180 ) FleetSprite.FlipH = false; else FleetSprite.FlipH = true;
    }
    #endregion
}
