/*
 * Serializable squad state: its cell, its squad type and nested crew and cargo data, with a None
 * cell and conquistador type by default.
 */
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class SquadData
{
	[JsonProperty] public VecInt2 Coor { get; set; } = VecInt2.None;
	[JsonProperty] public SquadTypes SquadType { get; set; } = SquadTypes.Conquistador;
	[JsonProperty] public CrewData CrewData { get; set; } = new();
	[JsonProperty] public CargoData CargoData { get; set; } = new();

	[JsonConstructor]
	public SquadData()
	{
	}

}
