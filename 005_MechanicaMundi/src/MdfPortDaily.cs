/*
 * Hidden modifier that is active only while the fleet's sailing mode is InPort, rechecked each
 * hour. It is the opposite of MdfOceanDaily.
 */
namespace MechanicaMundi;

public class MdfPortDaily : AModifier
{
    private readonly  Fleet Fleet;
    public MdfPortDaily(Dictionary<ModEffectTypes, float> effects, Fleet fleet) : base(effects)
    {
        NeedDisplay = false;
        ModifierName = "PortDaily";
        Fleet = fleet;
    }
    public override void NewHour()
    {
        if (Fleet.SailingMode==SailingModes.InPort) IsActive = true;
        else IsActive = false;
    }
}
