/*
 * Turns each ZoneData into a heat, calm or storm zone using the configuration for its type and
 * skips any other type without error. A fleet can then be checked against every zone in creation
 * order.
 */
namespace MechanicaMundi;

public class ZoneRector{
    private readonly List<AZone> _zones = [];
    public IReadOnlyList<AZone> Zones => _zones;

    public ZoneRector(List<ZoneData> datas){
        foreach(var data in datas)CreateZone(data);
    }

    private void CreateZone(ZoneData data){
        var cfg = Configs.GetZoneCfg(data.ZoneType);
        AZone? zone = data.ZoneType switch{
            ZoneTypes.Heat => new HeatZone(data, cfg),
            ZoneTypes.Calm => new CalmZone(data, cfg),
            ZoneTypes.Storm => new StormZone(data, cfg),
            _ => null
        };
        if(zone != null)
           _zones.Add(zone);
    }

    public void CheckZonesFleetIn(Fleet fleet){
        foreach(var zone in _zones)zone.CheckFleetInZone(fleet);
    }

}
