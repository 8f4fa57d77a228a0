/*
 * Keeps the voyage number and start date inside the adelantado's VoyageData, so they are saved
 * with it, and owns the voyage's Cronista.
 */
namespace MechanicaMundi;

public class Voyage
{
	private readonly AdelantadoData _adelantadoData;
	private readonly Chronos Chronos;

	public Cronista Cronista { get; }

	public int NumVoyage { 
		get => _adelantadoData.VoyageData.NumVoyage; 
		set => _adelantadoData.VoyageData.NumVoyage = value; 
	}
	public DateTime StartDate { 
		get => _adelantadoData.VoyageData.StartDate; 
		set => _adelantadoData.VoyageData.StartDate = value; 
	}

	public DateTime CurrentDate => Chronos.CurrentDate;


	public Voyage(AAdelantado adelantado, Chronos chronos) 
	{
		_adelantadoData = adelantado.GetData();
		Chronos = chronos;
		Cronista = new(adelantado, chronos);
	}

	public int GetDuration()
	{
		// A default start date counts as no voyage begun; otherwise whole days have elapsed, so
		// 2.9 days gives 2.
		if(StartDate == new DateTime()) return 0;
		return (int)(CurrentDate - StartDate).TotalDays; 
	}

	public void StartVoyage(int num)
	{
		NumVoyage = num;
		StartDate = Chronos.CurrentDate;
		Cronista.StartVoyage();
	}

}
