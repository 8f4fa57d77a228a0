namespace MechanicaMundi
{
    /// <summary>
    /// Испепеляющая зона. Жара такая, что все падают от тепла, тухнет вода, ломается инструментарий.
    /// </summary>
    public class HeatZone : AZone
    {
        /// <summary>
        /// Создание зоны из данных/настроек.
        /// </summary>
        public HeatZone(ZoneData data, ZoneCfg cfg) : base(data, cfg)
        {

        }

        /// <summary>
        /// Модификатор жары для области.
        /// </summary>
        protected override AModifier CreateModifier(int areaNum) => new MdfHeat(ModifierEffects[areaNum]);
    }
}
