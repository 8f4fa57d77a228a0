/*
 * Opens an event panel whenever the focused fleet raises a game event. SetFocalUnit moves the
 * event subscription from the old unit to the new one, and only Fleet units are subscribed. When
 * an event fires, the handler shows this node, builds a view that matches the event type and
 * passes it to EventPnl, which ConnectNodes has linked to this node and the Tempus.
 */
using Godot;
using HexTerra;
using MechanicaMundi;
using Utils;
namespace ImagoMundi;

public partial class EventNode : Control
{
    private AUnit focalUnit;
    [Export] public EventPnl EventPnl { get; set; }

    public override void _Ready()
    {
    }

    public void ConnectNodes(Tempus tempus)
    {
        EventPnl.ConnectNodes(this, tempus);
    }

    public void SetFocalUnit(AUnit unit)
    {
        // Unsubscribe the previous fleet first, so its events stop opening this panel once focus
        // moves elsewhere.
        if (focalUnit is Fleet oldFleet)
        {
            oldFleet.OnEventActivated -= SgnlOnEventActivated;
        }

        focalUnit = unit;

        if (focalUnit is Fleet fleet)
        {
            fleet.OnEventActivated += SgnlOnEventActivated;
        }

    }

    public void SgnlOnEventActivated(AGameEvent ev)
    {
        this.Show();
        // Event types other than these two cases leave the node visible but put no new view into
        // the panel.
        switch (ev.GameEventType)
        {
            case GameEventTypes.NativePort:
                var evNativePortView = new EvNativePortView(EventPnl, ev);
                EventPnl.DisplayEvent(evNativePortView);
                break;

            case GameEventTypes.LandingPlace:
                var evLandingPlaceView = new EvLandingPlaceView(EventPnl, ev);
                EventPnl.DisplayEvent(evLandingPlaceView);
                break;
        }


    }



}
