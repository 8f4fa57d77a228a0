/*
 * Abstract base for modifiers: it holds a name, an active flag, a display flag, an info text and a
 * table of float values per effect type. Subclasses set these and override the hour, day and cell
 * hooks, which do nothing by default.
 */
namespace MechanicaMundi;

/// <summary>
/// Базовый класс для всех модификаторов
/// </summary>
public abstract class AModifier 
{

    public AModifier(Dictionary<ModEffectTypes, float> effects)
    {
        Effects = effects;
    }

    public string ModifierName { get; protected set; } = string.Empty;
    public bool IsActive { get; protected set; } = false;
    public bool NeedDisplay { get; protected set; } = true;
    public string Info { get; protected set; } = string.Empty;
    public Dictionary<ModEffectTypes, float> Effects { get; } = [];

    /// <summary>
    /// Inserts the value, or overwrites it if the type is already present, so a repeated type keeps
    /// the last value.
    /// </summary>
    protected void SetEffect(ModEffectTypes efftype, float eff)
    {
        if (!Effects.TryAdd(efftype, eff)) 
            Effects[efftype] = eff;
    }

    public virtual void NewHour() { }
    public virtual void NewDay() { }

    public virtual void NewCell() { } 
}
