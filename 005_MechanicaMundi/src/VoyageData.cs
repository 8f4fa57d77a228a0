/*
 * Serialized voyage number and start date; Voyage reads a default date as no start.
 */
namespace MechanicaMundi;

using Newtonsoft.Json;

public class VoyageData
{
	[JsonProperty] public int NumVoyage { get; set; } = 0;
	[JsonProperty] public DateTime StartDate { get; set; } = new();

	[JsonConstructor]
	public VoyageData()
	{
	}
}
