/*
 * Event for a fleet at a native settlement. It takes the port from the fleet's bay settlement and
 * calls the base Activate, which does nothing, so Native, Land and AgressiveContact keep their
 * defaults.
 */
using HexTerra;
using Utils;

namespace MechanicaMundi;

public class EvNativePort : AGameEvent
{
    private readonly Mundi  Mundi;
    
    private readonly Fleet  _fleet;
    public           Settlement Port { get; }
    public           Native?    Native { get; private set; } = null;
    public           Land?      Land   { get; private set; } = null;
    public           bool       AgressiveContact { get; private set; } = false;
    public EvNativePort(Mundi mundi, Fleet fleet) 
    {
        GameEventType = GameEventTypes.NativePort;
        Mundi = mundi;
        _fleet= fleet;
        Port  = fleet.BaySettlement;
        Activate();
    }
}
