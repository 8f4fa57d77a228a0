
/*
 * Wraps a saved ShipData record, reading and writing hull, durability, name and type straight
 * through to it, and fills in the fixed characteristics from the config for the ship's type. The
 * adders keep hull no higher than durability and crew morale no higher than enthusiasm.
 */
namespace MechanicaMundi
{
    public class Ship
    {
        private readonly ShipData _shipData;

        public int Tonnage { get; private set; }
        public int MinCrew { get; private set; }
        public int MaxCrew { get; private set; }
        public float MaxSpeed { get; private set; }
        /// <summary>
        /// This array is replaced by the config's array in LoadConfig.
        /// </summary>
        public float[] PolarDiagram { get; private set; } = new float[181];
        public int Leventik { get; private set; }

        public string ShipName
        {
            get => _shipData.ShipName;
            set => _shipData.ShipName = value;
        }
        public ShipTypes ShipType
        {
            get => _shipData.ShipType;
            private set => _shipData.ShipType = value;
        }
        public float Hull
        {
            get => _shipData.Hull;
            set => _shipData.Hull = value;
        }
        public float Durability
        {
            get => _shipData.Durability;
            set => _shipData.Durability = value;
        }
        
        public Crew Crew { get; }
        public Cargo Cargo { get; }

        public Ship(ShipData data) {
            _shipData = data;

            Crew = new Crew(data.CrewData);
            Cargo = new Cargo(data.CargoData);

            // The config is read after the data is stored, because the ship type comes from that
            // data.
            LoadConfig();
        }

        private void LoadConfig()
        {            
            ShipConfig cfg = Configs.GetShipCfg(_shipData.ShipType);
            Leventik = cfg.Leventik;
            Tonnage = cfg.Tonnage;
            MinCrew = cfg.MinCrew;
            MaxCrew = cfg.MaxCrew;
            MaxSpeed = cfg.MaxSpeed;
            PolarDiagram = cfg.PolarDiagram;
        }
        
        public void AddDurability(float m) => Durability += m;        
        /// <summary>
        /// Hull is capped by durability after adding: hull 95 plus 10 with durability 100 gives
        /// 100. The cap applies only from above.
        /// </summary>
        public void AddHull(float h)
        {
            Hull += h;
            if (Hull > Durability) Hull = Durability;
        }
        public void AddEnthusiasm(float m) => Crew.Enthusiasm += m;

        /// <summary>
        /// Morale is capped by enthusiasm after adding: morale 80 plus 30 with enthusiasm 90 gives
        /// 90.
        /// </summary>
        public void AddMoral(float m)
        {
            Crew.Moral += m;
            if (Crew.Moral > Crew.Enthusiasm) Crew.Moral = Crew.Enthusiasm;
        }

        public void AddProvision(float p) => Cargo.AddProvision(p);

        /// <summary>
        /// Resets hull and durability to 100 and lets the crew restore its starting morale.
        /// </summary>
        public void PrepareNewVoyage()
        {
            Hull = 100;
            Durability = 100;
            Crew.SetStartMoral();
        }
    }
}
