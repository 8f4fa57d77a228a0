/*
 * Shows the navigation tools for the world map and switches between them, passing the focal unit
 * and world data to the PortolanFleet and RuleTool child nodes and pause or play requests to
 * Tempus. _Ready fetches both children; ConnectNodes and LoadMundi then store Tempus and Terra,
 * which later calls depend on. SetFocalUnit subscribes to the focal fleet's events so the drawn
 * route updates whenever the fleet changes cell or route. ChangeState always resets both tools
 * before turning one on.
 */
using Godot;
using HexTerra;
using MechanicaMundi;

// NavigationLayer
namespace ImagoMundi;

public partial class NavigationLayer: Node2D
{
    /// NODES

    Tempus Tempus;
    Terra Terra;
    AUnit _focalUnit;

    public RuleTool RuleTool;
    public PortolanFleet PortolanFleet;

    /// -----------------------------------------------------
    /// Private godot method// Called when the node enters the scene tree for the first time.
    
    public override void _Ready()
    {
        PortolanFleet = GetNode<PortolanFleet>("PortolanFleet");
        RuleTool = GetNode<RuleTool>("RuleTool");
    }

    /// PublicMethod

    public void ConnectNodes(Tempus tempus) 
    {
        Tempus = tempus;
        PortolanFleet.ConnectNodes( this );
    }

    public void LoadMundi (Mundi mundi) 
    {
        Terra = mundi.Terra;
        RuleTool.LoadMundi( mundi );
    }

    public void SetFocalUnit(AUnit unit) 
    {
        // Handlers are detached from the previous fleet so a fleet that is no longer focal stops
        // triggering route updates on this layer.
        if (_focalUnit is Fleet oldFleet) 
        {
            oldFleet.OnNewCell -= this.SgnlFleetNewCell;
            oldFleet.OnRouteChanged -= this.SgnlRouteChanged;
        }

        _focalUnit = unit;

        if (_focalUnit is Fleet fleet) 
        {
            // Terra is only set by LoadMundi, so LoadMundi has to run before a fleet is made focal
            // or PortolanFleet receives a null Terra.
            PortolanFleet.Init( Terra, fleet );
            fleet.OnNewCell += this.SgnlFleetNewCell;
            fleet.OnRouteChanged += this.SgnlRouteChanged;
        }
        // RuleTool gets every unit, including non-fleets and null, whereas PortolanFleet is only
        // initialised for fleets.
        RuleTool.SetFocalUnit( unit );
    }

    /// Event handlers

    public void SgnlFleetNewCell () 
    {
        PortolanFleet.UpdateRoute();
    }
    public void SgnlRouteChanged () 
    {
        PortolanFleet.UpdateRoute();
    }

    public void Activate (bool activate) 
    {
        Visible = activate;
        PortolanFleet.Activate(activate);
    }
    private void SetDefault () 
    {
        RuleTool.Activate(false);
        PortolanFleet.ChangeState( PortolanFleet.State.Idle );
    }

    /// -----------------------------------------------------
    /// Signales (received)

    public enum State {
        Idle = 0,
        Course = 1,
        Route = 2,
        Rule = 3,
    }

    public void ChangeState (State state) 
    {
        // Resetting first leaves only the requested tool on; for example, switching from Route to
        // Rule leaves PortolanFleet idle and RuleTool active.
        SetDefault();
        switch (state) 
        {
            // These states restart all states of the task buttons.
            case State.Idle: PortolanFleet.ChangeState( PortolanFleet.State.Idle ); break;
            case State.Course: PortolanFleet.ChangeState( PortolanFleet.State.SetCourse ); break;
            case State.Route: PortolanFleet.ChangeState( PortolanFleet.State.SetRoute ); break;
            case State.Rule: RuleTool.Activate( true ); break;
        }
    }

    public void ShowHomeRoute(bool show) 
    {
        PortolanFleet.ShowHomeRoute( show );
    }

    /// -----------------------------------------------------
    /// Signales (emmited)

    public void SetPause (bool pause) 
    {
        // Tempus is only assigned in ConnectNodes, so calling this earlier dereferences null.
        Tempus.SetPause( pause );
    }

    public void PlayDisable (bool disable) 
    {
        Tempus.PlayDisable( disable );
    }
}
