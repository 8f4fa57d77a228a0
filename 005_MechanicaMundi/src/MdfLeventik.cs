/*
 * At each hour tick IsActive is set to Fleet.InLeventik, so the modifier is inactive until the
 * first hour tick.
 */
namespace MechanicaMundi;

public class MdfLeventik : AModifier
{
    private readonly Fleet Fleet;

    public MdfLeventik(Dictionary<ModEffectTypes, float> effects, Fleet fleet) 
        : base(effects)
    {
        Fleet = fleet;

        ModifierName = "Leventik";
        Info = "Галсами против ветра: усталость экипажа + 0.1 в час";
    }
    public override void NewHour()
    {
        IsActive = Fleet.InLeventik;
    }
}
