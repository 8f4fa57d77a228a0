/*
 * Hidden modifier whose Hull effect equals the repair speed. It switches itself off after a set
 * number of day ticks and never turns back on.
 */
namespace MechanicaMundi;

public class MdfFleetRepair : AModifier
{
    private int restDays;
    public MdfFleetRepair(int days, float repairSpeed) : 
        base(new Dictionary<ModEffectTypes, float>())
    {
        SetEffect(ModEffectTypes.Hull, repairSpeed);
        IsActive = true;
        restDays = days;
        NeedDisplay = false;
        ModifierName = "FleetRepair";
    }

    public override void NewDay()
    {
        restDays--;
        // With days = 2 the value goes 1, then 0, then -1, so the modifier stays active through
        // two day ticks and turns off on the third.
        if(restDays < 0) IsActive = false;
    }
}
