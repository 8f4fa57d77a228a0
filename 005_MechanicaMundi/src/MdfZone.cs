namespace MechanicaMundi;

/// <summary>
/// A zone's modifier: the effects its config gives the area the fleet is in.
/// </summary>
public class MdfZone : AModifier
{
    public MdfZone(string name, IReadOnlyDictionary<ModEffectTypes, float> effects) :
        base(effects.ToDictionary())
    {
        IsActive = true;
        ModifierName = name;
        Info = $"{name}: {string.Join(", ", Effects.Select(e => $"{e.Key} {e.Value}"))}";
    }
}
