/*
 * Event options pair display text with a deferred action. OpRepair's action starts a repair with
 * the given days and speed only when OptionExecute is invoked.
 */
using System;

namespace MechanicaMundi;

public abstract class AEventOption
{
    public EventOptionTypes OptionType  { get; protected set; }
    public string           DisplayText { get; protected set; } = "";
    public Action           OptionExecute { get; protected set; } = () => { };
}

public class OpRepair : AEventOption
{
    private readonly Fleet _fleet;
    public OpRepair(Fleet fleet, int days, float repairSpeed, string text)
    {
        _fleet = fleet;
        DisplayText = text;
        OptionExecute = () =>
        {
            _fleet.Quartermaster.StartRepair(days, repairSpeed);
        };
    }
}
