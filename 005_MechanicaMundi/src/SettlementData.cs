/*
 * Serializable records of a settlement and of its goods. Fields missing from the JSON keep their
 * defaults: placeholder names, None cells, zero positions, explorer nation, city type, a label
 * offset of (10, -10) at font size 20, and scale 1.
 */
using System.Numerics;
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

public class SettlementData
{
	[JsonProperty] public string NationName { get; set; } = "NoNation";
	[JsonProperty] public NationTypes NationType { get; set; } = NationTypes.ExplorerNation;
	[JsonProperty] public string SettlName { get; set; } = "NoSettl";
	[JsonProperty] public SettlTypes SettlType { get; set; } = SettlTypes.City;
	[JsonProperty] public VecInt2 Coor { get; set; } = VecInt2.None;
	[JsonProperty] public Vector2 LocusPosition { get; set; } = Vector2.Zero;
	[JsonProperty] public Vector2 PortolanPosition { get; set; } = Vector2.Zero;
	[JsonProperty] public VecInt2 PortCoor { get; set; } = VecInt2.None;
	[JsonProperty] public SettlGoodsData SettlGoodsData { get; set; } = new();
	[JsonProperty] public string LocusTexName { get; set; } = "";
	[JsonProperty] public string PortolanTexName { get; set; } = "";
	[JsonProperty] public Vector2 LabelNamePosition { get; set; } = new Vector2(10, -10);
	[JsonProperty] public int LabelNameFontSize { get; set; } = 20;

	[JsonProperty] public float LocusScale { get; set; } = 1;




	[JsonConstructor]
	public SettlementData()
	{
	}

}

/// <summary>
/// The goods tied to a settlement: a type, a source cell and an amount, defaulting to provision,
/// None and 0.
/// </summary>
public class SettlGoodsData
{
	[JsonProperty] public GoodsTypes GoodsType { get; set; } = GoodsTypes.Provision;

	[JsonProperty] public VecInt2 SourceCoor { get; set; } = VecInt2.None;

	[JsonProperty] public float Amount { get; set; } = 0;

	[JsonConstructor]
	public SettlGoodsData()
	{
	}
}
