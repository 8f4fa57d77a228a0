/*
 * Base for game events: a subclass sets its event type and fills the options list through
 * AddOption, as EvLandingPlace does inside Activate.
 */
using HexTerra;

namespace MechanicaMundi;

public abstract class AGameEvent
{
    public GameEventTypes                          GameEventType { get; protected set; }
    public List<AEventOption> AvailableOptions { get; }         = [];
    protected void AddOption(AEventOption option)              => AvailableOptions.Add(option);
    protected virtual    void Activate()
    {
    }
}
