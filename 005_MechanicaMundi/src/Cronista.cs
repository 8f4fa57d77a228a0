/*
 * Builds the voyage chronicle as one growing text that GetLog returns. Each entry is an indented
 * line, by default preceded by the current date on its own line wrapped in font-size tags. The
 * voyage start, port calls, land sightings, uncharted coasts and the return home each add entries.
 */
using System.Text;
using Utils;

namespace MechanicaMundi;

public class Cronista(AAdelantado adelantado, Chronos chronos)
{
	private readonly Chronos Chronos = chronos;
	private readonly AAdelantado Adelantado = adelantado;
	private Cartograph Cartograph => Adelantado.Cartograph;
	private Fleet Fleet => Adelantado.Fleet;
	private Contrato Contrato => Adelantado.Contrato;

	private readonly StringBuilder VoyageLog = new();

	private readonly string indent = "    ";

	private void AddLogLine(string line, bool addDate = true)
	{
		if(addDate)
			VoyageLog.AppendLine("[font_size=16]" + Chronos.GetStringDate() + "[/font_size]");

		VoyageLog.AppendLine(indent + line);
	}

	public void NewDay()
	{
	}

	public void StartVoyage()
	{
		AddLogLine("На рассвете снялись с якоря и поставили паруса, следуя из рейда " + 
		Adelantado.Nation.HomePort.SettlName + " в море.", true);
	}

	public void FleetPorted(Settlement settl)
	{
		// Settlements the house did not know when the contract was issued get the discovery
		// wording, and all others the anchoring wording.
		if(!Contrato.IsCasaCognita(settl.Coor))
		{
			AddLogLine("Неизвестное селение  " + settl.SettlName + "   племени  " + settl.NationName, true);	
		}
		else
			AddLogLine("Стали на якорь в бухте  " + settl.SettlName, true);
	}

	/// <summary>
	/// Adds one entry per coastal cell, with the course from the fleet's position truncated to an
	/// integer, so 45.9 is written as 45.
	/// </summary>
	public void TerraOnHorizon(HashSet<VecInt2> horizonCoastals)
	{
		foreach (var cell in horizonCoastals)
		{
			int course = (int)Cartograph.CourseOnCell(Fleet.Position,  cell);
			AddLogLine($"Земля! По курсу {course}", true);
		}	
	}

	public void IncognitaCoastal(VecInt2 cell)
	{
		if(!Contrato.IsCasaCognita(cell))
			AddLogLine($"идем вдоль неизвестного берега  {cell}", true);	
	}
	
	public void FleetCameHomePort()
	{
		AddLogLine("Божьей милостью мы дома! Все безмерно рады видеть родной  " + Adelantado.Nation.HomePort.SettlName, true);
	
		// This closing line has no date of its own, so it falls under the date of the line before
		// it.
		AddLogLine("На том наше долгое плавание завершилось!", false);
	}	

	public string GetLog() => VoyageLog.ToString();
	
}
