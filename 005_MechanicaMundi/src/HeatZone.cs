namespace MechanicaMundi
{
    /// <summary>
    /// Испепеляющая зона. Жара такая, что все падают от тепла, тухнет вода, ломается инструментарий.
    /// </summary>
    public class HeatZone : AZone
    {
        /// <summary>
        /// Номер активной зоны.
        /// </summary>
        private int areaNum = 0;

        /// <summary>
        /// Создание зоны из данных/настроек.
        /// </summary>
        public HeatZone(ZoneData data, ZoneCfg cfg) : base(data, cfg)
        {

        }

        /// <summary>
        /// Флот вошёл в зону.
        /// </summary>
        public override void FleetEnteredZone(Fleet fleet, int aareaNum)
        {
            fleet.EnteredZone(this);
            // areaNum is stored per zone instance, not per fleet, so several fleets in one zone
            // overwrite each other's area.
            areaNum = aareaNum;
            // Добавление модификаторов зоны.
            fleet.Quartermaster.AddZoneModifier(ZoneName, new MdfHeat(ModifierEffects[areaNum]));
        }
        /// <summary>
        /// Флот продолжает пребывать в зоне.
        /// </summary>
        public override void FleetContinuesZone(Fleet fleet, int aareaNum)
        {
            // Same area: the modifier already applied stays, and nothing is re-added.
            if (areaNum == aareaNum) return;

            // Модификаторы этой зоны работают только в пределах одной и той же области.
            // Переходя из одной области в другую, модты меняются. Хотя для таковой удобней:
            // и модификаторы заложены локально под каждую область - в которой флот,
            // и управлять зоной удобно из одной точки.
            fleet.Quartermaster.RemoveZoneModifier(ZoneName);
            areaNum = aareaNum;
            fleet.Quartermaster.AddZoneModifier(ZoneName, new MdfHeat(ModifierEffects[areaNum]));
        }
        /// <summary>
        /// Флот вышел из зоны.
        /// </summary>
        public override void FleetLeftZone(Fleet fleet)
        {
            // Every modifier is keyed by ZoneName, so zones that share a name would remove each
            // other's modifier.
            fleet.LeftZone(this);
            fleet.Quartermaster.RemoveZoneModifier(ZoneName);
        }
    }
}
