/*
 * Hidden modifier that is active whenever the fleet is not in port, rechecked each hour. It is the
 * opposite of MdfPortDaily.
 */
namespace MechanicaMundi;

public class MdfOceanDaily: AModifier
{
    private readonly  Fleet Fleet;
    public MdfOceanDaily(Dictionary<ModEffectTypes, float> effects, Fleet fleet) : base(effects)
    {
        NeedDisplay = false;
        ModifierName = "OceanDaily";
        Fleet = fleet;
    }

    public override void NewHour()
    {
        if (Fleet.SailingMode == SailingModes.InPort ) IsActive = false; else  IsActive = true;
    }
}
