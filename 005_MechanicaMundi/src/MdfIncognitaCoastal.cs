/*
 * Hidden until the first cell change: at each NewCell it becomes active only if the fleet is in a
 * coastal sailing area and in unexplored waters, and inactive otherwise.
 */
namespace MechanicaMundi;

public class MdfIncognitaCoastal : AModifier
{
    private readonly Fleet Fleet;

    public float MoralEffect { get; private set; } = 0f;

    public MdfIncognitaCoastal(Dictionary<ModEffectTypes, float> effects, Fleet fleet) 
        : base(effects)
    {
        Fleet = fleet;

        ModifierName = "IncognitaCoastal";
        Info = "Неизвестная прибрежная зона - зарифить паруса!";
    }
    public override void NewCell()
    {
        if (Fleet.SailingArea == SailingAreas.Coastal && Fleet.IncognitaWaters)
        {
            IsActive = true;
        }
        else IsActive = false;
    }
}
