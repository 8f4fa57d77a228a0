/*
 * Copies the given effects into its own dictionary and is always active. Effects must contain
 * Provision, because Info reads it and the constructor throws KeyNotFoundException if it is
 * missing.
 */
namespace MechanicaMundi;

public class MdfHeat : AModifier
{
    public MdfHeat(IReadOnlyDictionary<ModEffectTypes, float> effects) : 
        base(new Dictionary<ModEffectTypes, float>())
    {
        foreach (var eff in effects)
            SetEffect(eff.Key, eff.Value);

        IsActive = true;
        Info = $"Heat: provision {Effects[ModEffectTypes.Provision]}";
        ModifierName = "Heat";
    }
}
