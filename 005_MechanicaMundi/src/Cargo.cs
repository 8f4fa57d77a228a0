/*
 * Reads and changes goods amounts in CargoData's own dictionary, so every change lands in that
 * data. Reading or adding provision needs its key present, while trade goods read as 0 when absent
 * and are added on first use.
 */
namespace MechanicaMundi;

public class Cargo
{
	private readonly Dictionary<GoodsTypes,float> _goods;


	public Cargo(CargoData cargoData)
	{
		_goods = cargoData.Goods;
	}

	public float Provision => _goods[GoodsTypes.Provision]; 

	public float AddProvision(float p) => _goods[GoodsTypes.Provision] += p;

	public float SetProvision(float p) => _goods[GoodsTypes.Provision] = p;

	public float GetTradeGoods(GoodsTypes goods)
	{
		if(_goods.ContainsKey(goods))
			return _goods[goods]; 
		return 0;
	}
	
	public void AddTradeGoods(GoodsTypes goods, float amount)
	{
		if(_goods.ContainsKey(goods))
		{
			_goods[goods] += amount;
		}
		else
		{
			_goods.Add(goods, amount);
		}

	}
}
