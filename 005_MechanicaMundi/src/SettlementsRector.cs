/*
 * Builds a Settlement for each data entry and indexes them three ways, by name, by cell and by
 * port cell, for direct lookups. A repeated name or cell makes the constructor throw, while a
 * repeated port keeps whichever settlement came first in HashSet order. Each Try method returns
 * false with a null settlement when its key is absent.
 */
using System.Diagnostics.CodeAnalysis;
using Utils;

namespace MechanicaMundi;

public class SettlementsRector{
    private readonly HashSet<Settlement> _settlements = [];

    private readonly Dictionary<string, Settlement> nameDic = [];
    private readonly Dictionary<VecInt2, Settlement> cellDic = [];
    private readonly Dictionary<VecInt2, Settlement> portDic = [];

    public SettlementsRector(HashSet<SettlementData> datas, Mundi mundi){
        foreach(var data in datas){
            _settlements.Add(new Settlement(data, mundi));
        }

        foreach(var settlement in _settlements){
            nameDic.Add(settlement.SettlName, settlement);
            cellDic.Add(settlement.Coor, settlement);
            // Settlements without a port stay out of portDic.
            if(settlement.PortCoor != VecInt2.None){
                portDic.TryAdd(settlement.PortCoor, settlement);
            }
        }

    }

    /// <summary>
    /// Returns the internal set itself, so changes to it reach the rector but not the three
    /// indexes.
    /// </summary>
    public HashSet<Settlement> GetAllSettlements(){
        return _settlements;
    }

    public bool TryGetSettlementByName(string name, [NotNullWhen(true)] out Settlement? settlement){
        if(nameDic.TryGetValue(name, out var _settl)){
            settlement = _settl;
            return true;
        }
        else{
            settlement = null;
            return false;
        }
    }

    public bool TryGetSettlement(VecInt2 coor, [NotNullWhen(true)] out Settlement? settlement){
        if(cellDic.TryGetValue(coor, out var _settl)){
            settlement = _settl;
            return true;
        }
        else{
            settlement = null;
            return false;
        }
    }

    public bool TryGetSettlementByPort(VecInt2 coor, [NotNullWhen(true)] out Settlement? settlement){
        if(portDic.TryGetValue(coor, out var _settl)){
            settlement = _settl;
            return true;
        }
        else{
            settlement = null;
            return false;
        }
    }
}
