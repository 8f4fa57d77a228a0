/*
 * Wraps a SettlementData, reading and writing the names and reading the rest through it. It links
 * the settlement to the Land found by its cell's land number.
 */
using System.Numerics;
using Utils;

namespace MechanicaMundi;

public class Settlement
{
	private readonly SettlementData _data;
	public string SettlName { 
		get => _data.SettlName; 
		set => _data.SettlName = value;
	}
	public SettlTypes SettlType => _data.SettlType;
	public string NationName  { 
		get => _data.NationName;
		set => _data.NationName = value;
	}
	public NationTypes NationType => _data.NationType;

	public VecInt2 Coor => _data.Coor;
	public Vector2 LocusPosition => _data.LocusPosition;
	public Vector2 PortolanPosition => _data.PortolanPosition;
	public VecInt2 PortCoor => _data.PortCoor;

	public GoodsTypes GoodsType => _data.SettlGoodsData.GoodsType;

	/// <summary>
	/// The charted flag lives only on this object, not in SettlementData.
	/// </summary>
	public bool IsCognita { get; private set; } = false;

	public Land? Land;

	public Settlement(SettlementData settlementData, Mundi mundi)
	{
		_data = settlementData;
		int landNum = mundi.Terra.LandNum(settlementData.Coor);
		// Land stays null when Mundi has no land under that number.
		if(mundi.TryGetLand(landNum, out Land land))
		{
			Land = land;
		}
	}

	public SettlementData GetData() => _data;

	public void SetCognita() => IsCognita = true;

}
