using Utils;

namespace MechanicaMundi
{
    /// <summary>
    /// Абстрактный класс Зоны - опасного участка на карте.
    /// </summary>
    public abstract class AZone
    {
        /// <summary>
        /// Данные.
        /// </summary>
        private readonly ZoneData _data;
        /// <summary>
        /// Дефолтные настройки.
        /// </summary>
        private readonly ZoneCfg _cfg;
        /// <summary>
        /// Области зоны.
        /// </summary>
        private readonly HashSet<VecInt2>[] _areas;
        /// <summary>
        /// Эффекты и вероятности зоны.
        /// </summary>
        private readonly Dictionary<ModEffectTypes, float>[] _effects;
        /// <summary>
        /// Область зоны, в которой находится каждый флот.
        /// </summary>
        private readonly Dictionary<Fleet, int> _fleetAreas = [];

        /// <summary>
        /// Эффекты модификаторов по областям.
        /// </summary>
        protected IReadOnlyDictionary<ModEffectTypes, float>[] ModifierEffects
        {
            // This is the same array as _effects, so writes to the config dictionaries after
            // construction show through here.
            get => _effects;
        }
        /// <summary>
        /// Вероятности.
        /// </summary>
        protected float[] Probabilities
        {
            get => _cfg.Probabilities;
        }

        /// <summary>
        /// Название зоны.
        /// </summary>
        public string ZoneName
        {
            get => _data.ZoneName;
        }
        /// <summary>
        /// Тип зоны.
        /// </summary>
        public ZoneTypes ZoneType
        {
            get => _data.ZoneType;
        }

        /// <summary>
        /// Создание зоны по данным/настройкам.
        /// </summary>
        public AZone(ZoneData data, ZoneCfg cfg)
        {
            _data = data;
            _cfg = cfg;

            // The area index used below follows this order: 0 is Zone1, the core, and 2 is Zone3,
            // the widest.
            _areas = new HashSet<VecInt2>[]
            {
                _data.Zone1,
                _data.Zone2,
                _data.Zone3
            };

            // ModEffects1..3 line up with Zone1..3 by index, so area num uses _effects[num].
            _effects = new Dictionary<ModEffectTypes, float>[]
            {
                _cfg.ModEffects1,
                _cfg.ModEffects2,
                _cfg.ModEffects3
            };
        }

        /// <summary>
        /// Есть ли у зоны данная ячейка.
        /// </summary>
        public bool HasCell(VecInt2 cell)
        {
            for (int i = 0; i < _areas.Length; i++)
            {
                // If an area set is null, this throws; a JSON value of null replaces the empty
                // default.
                if (_areas[i].Contains(cell))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Проверка вхождения флота в. Выход из.
        /// </summary>
        public void CheckFleetInZone(Fleet fleet)
        {
            // Если флот входит в зону.
            for (int num = 0; num < _areas.Length; num++)
            {
                // Areas are checked from the core outward, so a cell listed in more than one area
                // counts as the lowest index.
                if (_areas[num].Contains(fleet.Coor))
                {
                    if (fleet.Navigator.ActiveZones.Contains(this))
                        FleetContinuesZone(fleet, num);
                    else
                        FleetEnteredZone(fleet, num);
                    // Returning here means a fleet still inside never reaches the leave branch.
                    return;
                }
            }
            // Если флот вышел из зоны.
            if (fleet.Navigator.ActiveZones.Contains(this))
                FleetLeftZone(fleet);
        }

        /// <summary>
        /// Модификатор зоны для области areaNum.
        /// </summary>
        protected virtual AModifier CreateModifier(int areaNum) => new MdfZone(ZoneType.ToString(), ModifierEffects[areaNum]);

        /// <summary>
        /// Флот зашёл в зону.
        /// </summary>
        public virtual void FleetEnteredZone(Fleet fleet, int areaNum)
        {
            fleet.EnteredZone(this);
            _fleetAreas[fleet] = areaNum;
            // Добавление модификаторов зоны.
            fleet.Quartermaster.AddZoneModifier(ZoneName, CreateModifier(areaNum));
        }
        /// <summary>
        /// Флот продожает пребывать в зоне.
        /// </summary>
        public virtual void FleetContinuesZone(Fleet fleet, int areaNum)
        {
            // Same area: the modifier already applied stays, and nothing is re-added.
            if (_fleetAreas[fleet] == areaNum) return;

            // Модификаторы этой зоны работают только в пределах одной и той же области.
            // Переходя из одной области в другую, модты меняются. Хотя для таковой удобней:
            // и модификаторы заложены локально под каждую область - в которой флот,
            // и управлять зоной удобно из одной точки.
            fleet.Quartermaster.RemoveZoneModifier(ZoneName);
            _fleetAreas[fleet] = areaNum;
            fleet.Quartermaster.AddZoneModifier(ZoneName, CreateModifier(areaNum));
        }
        /// <summary>
        /// Флот вышел из зоны.
        /// </summary>
        public virtual void FleetLeftZone(Fleet fleet)
        {
            // Every modifier is keyed by ZoneName, so zones that share a name would remove each
            // other's modifier.
            fleet.LeftZone(this);
            _fleetAreas.Remove(fleet);
            fleet.Quartermaster.RemoveZoneModifier(ZoneName);
        }
    }
}
