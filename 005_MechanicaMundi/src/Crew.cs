/*
 * Exposes crew size, morale and enthusiasm stored in CrewData; SetStartMoral resets morale and
 * enthusiasm to 100.
 */
namespace MechanicaMundi;



public class Crew(CrewData crewData)
{
    private readonly CrewData _crewData = crewData;
    public int NofCrew => _crewData.NofCrew;
    public float Moral
    {
        get => _crewData.Moral;
        set => _crewData.Moral = value;
    }
    public float Enthusiasm
    {
        get => _crewData.Enthusiasm;
        set => _crewData.Enthusiasm = value;
    }

    public void SetStartMoral()
    {
        Moral = 100f;
        Enthusiasm = 100f;
    }
}
