
namespace MechanicaMundi
{
    /// <summary>
    /// Adds no members; all state and behaviour come from AZone, whose modifier carries the zone's
    /// configured effects.
    /// </summary>
    public class CalmZone : AZone
    {
        public CalmZone(ZoneData data, ZoneCfg cfg) : base(data, cfg)
        {
        }
    }
    public class StormZone : AZone
    {
        public StormZone(ZoneData data, ZoneCfg cfg) : base(data, cfg)
        {
        }
    }
}
