/*
 * JSON settings for a settlement's flag: position offset, scale, a flagpole value and whether it
 * sits behind. Defaults are zero offset, unit scale, 1 and false.
 */
namespace MechanicaMundi;

using Newtonsoft.Json;

public class SettlCfg
{
	[JsonProperty] public FlagCfg FlagCfg { get; set; } = new();

	[JsonConstructor]
	public SettlCfg()
	{
	}

}

public class FlagCfg
{
	[JsonProperty] public System.Numerics.Vector2 Position { get; set; } = System.Numerics.Vector2.Zero;
	[JsonProperty] public System.Numerics.Vector2 Scale { get; set; } = System.Numerics.Vector2.One;
	[JsonProperty] public float Flagpole { get; set; } = 1;
	[JsonProperty] public bool Behind { get; set; } = false;


	[JsonConstructor]
	public FlagCfg()
	{
	}

}
