using System.Numerics;
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

// JSON Data об кадасте в pase mundi - Объекты реального атлантического мира
// Card (Italia) - Карта / (Tarpiana valle saltus) - Fr. эскиз, описание, перечень, опись, кадастр
public class DecorData
{
	/// <summary>
	/// Fields are set through properties by Newtonsoft.Json when read.
	/// </summary>
	[JsonProperty]
	public string DecorName { get; set; } = string.Empty;
	[JsonProperty]
	public Vector2 Position { get; set; } = Vector2.Zero;
	[JsonProperty]
	public float Scale { get; set; } = 1;
	// для десериализации
	[JsonConstructor]
	public DecorData() { }
}

public class PadronRealData
{
	[JsonProperty]
	public Vector2 Distortion { get; set; } = Vector2.Zero;
	[JsonProperty]
	public Vector2 DistortionCenter { get; set; } = Vector2.Zero;
	[JsonProperty]
	public float LoxoScale { get; set; } = 1;
	[JsonProperty]
	public Vector2 LoxoOffset { get; set; } = Vector2.Zero;
	[JsonProperty]
	public float LoxoBrightness { get; set; } = 0.5f;
	/// <summary>
	/// A HashSet of reference-type DecorData ignores repeats only for the same instance, not equal
	/// values.
	/// </summary>
	[JsonProperty]
	public HashSet<DecorData> Decors { get; set; } = [];

	// для десериализации
	[JsonConstructor]
	public PadronRealData() { }
}
