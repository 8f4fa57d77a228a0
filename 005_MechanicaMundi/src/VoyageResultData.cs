/*
 * Serializable summary of one voyage: its number and dates, counts per discovery type for main and
 * secondary discoveries, the discovered land and coastal cells, and the reputation gained.
 */
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class VoyageResultData
{
	[JsonProperty] public int NumVoyage { get; set; } = 0; 
	[JsonProperty] public DateTime StartDate { get; set; } = new(2024, 1, 1);
	[JsonProperty] public DateTime FinalDate { get; set; } = new(2024, 1, 1);
	[JsonProperty] public Dictionary<DiscovaryTypes, int> Discoveries { get; set; } = [];
	[JsonProperty] public Dictionary<DiscovaryTypes, int> SecondaryDiscoveries { get; set; } = [];
	[JsonProperty] public HashSet<VecInt2> DiscoveredLands { get; set; } = [];
	[JsonProperty] public HashSet<VecInt2> DiscoveredCoastals { get; set; } = [];
	[JsonProperty] public int AddedReputation { get; set; } = 0;

	[JsonConstructor]
	public VoyageResultData()
	{
	}

}
