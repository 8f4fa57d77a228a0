/*
 * Sums effect values: every ModEffectTypes value starts at 0, AddEffect and AddEffects add onto
 * the totals, and Clear resets them all to 0.
 */
namespace MechanicaMundi;

public class ModifierEffects
{
    private Dictionary<ModEffectTypes, float> _effects;

    public ModifierEffects()
    {
        // The template is already a new empty dictionary here, because field initializers run
        // before the constructor body even though the field is declared last.
        foreach (var v in Enum.GetValues<ModEffectTypes>()) _emptyTemplate[v] = 0f;
        _effects = new Dictionary<ModEffectTypes, float>(_emptyTemplate);
    }
        
    public void AddEffect(ModEffectTypes type, float value)
    {
        _effects[type] += value;
    }

    public void AddEffects(Dictionary<ModEffectTypes, float> effects)
    {
        // Keys in the incoming table are added onto the existing totals rather than replacing
        // them.
        foreach (var effect in effects) _effects[effect.Key] += effect.Value;
    }

    public void Clear()
    {
        // Clear builds a new dictionary, so a reference obtained earlier from Effects keeps the
        // old totals.
        _effects = new Dictionary<ModEffectTypes, float>(_emptyTemplate);
    }


    public IReadOnlyDictionary<ModEffectTypes, float> Effects => _effects;

    public float GetEffect(ModEffectTypes type) => _effects[type];

    private readonly Dictionary<ModEffectTypes, float> _emptyTemplate = [];
}
