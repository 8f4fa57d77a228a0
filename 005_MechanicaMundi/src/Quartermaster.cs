/*
 * Keeps track of the fleet's condition. Each hour it advances its modifiers, rebuilds the active
 * list, applies one hour's share of their effects to every ship, and then recomputes a fleet-wide
 * summary. The summary takes the worst hull, durability, morale and enthusiasm among the ships
 * plus a crew-weighted mean of provisions, and then raises OnFleetConditionUpdated. Permanent,
 * temporary and zone modifiers are kept in separate lists: temporary ones are dropped once
 * inactive, and zone ones stay until removed by name.
 */
namespace MechanicaMundi
{    
    public class Quartermaster
    {
        private readonly Fleet Fleet;
        private List<Ship> Ships => Fleet.Ships;        

        public float Hull { get; private set; } = 100;
        public float Durability { get; private set; } = 100;
        public float Moral { get; private set; } = 100;
        public float Enthusiasm { get; private set; } = 100;
        public float Provision { get; private set; } = 0;
        public event Action OnFleetConditionUpdated;                

        /// <summary>
        /// Permanent modifiers are created once in the constructor and checked every hour; each
        /// decides for itself whether it is active.
        /// </summary>
        private readonly List<AModifier> Modifiers = new List<AModifier>();
        private readonly List<AModifier> TemporaryModifiers = new List<AModifier>();
        private readonly Dictionary<string, AModifier> ZoneModifiers = new Dictionary<string, AModifier>();
        /// <summary>
        /// The active list lives on the fleet and is rebuilt here every hour.
        /// </summary>
        private List<AModifier> ActiveModifiers => Fleet.ActiveModifiers;
        private readonly ModifierEffects ModifierEffects = new ModifierEffects();

        public Quartermaster(Fleet fleet)
        {
            Fleet = fleet;

            Modifiers.Add(new MdfLeventik(Configs.GetModifierCfg("Leventik"), fleet));
            Modifiers.Add(new MdfIncognitaCoastal(Configs.GetModifierCfg("IncognitaCoastal"), fleet));
            Modifiers.Add(new MdfPortDaily(Configs.GetModifierCfg("PortDaily"), fleet));
            Modifiers.Add(new MdfOceanDaily(Configs.GetModifierCfg("OceanDaily"), fleet));

            UpdateState();
        }

        /// <summary>
        /// Ship 0 seeds the minimums, so the loop only ever lowers them. Provision is weighted by
        /// crew: 10 sailors with 40 and 30 sailors with 20 give (400 + 600) / 40 = 25.
        /// </summary>
        public void UpdateState()
        {
            if (Ships.Count == 0) return;

            Hull = Ships[0].Hull;
            Durability = Ships[0].Durability;
            Moral = Ships[0].Crew.Moral;
            Enthusiasm = Ships[0].Crew.Enthusiasm;
            float prov = 0;
            int nofCrew = 0;
            
            foreach (Ship ship in Ships)
            {
                nofCrew += ship.Crew.NofCrew;
                prov += ship.Crew.NofCrew * ship.Cargo.Provision;

                if (ship.Hull < Hull) Hull = ship.Hull;
                if (ship.Durability < Durability) Durability = ship.Durability;
                if (ship.Crew.Moral < Moral) Moral = ship.Crew.Moral;
                if (ship.Crew.Enthusiasm < Enthusiasm) Enthusiasm = ship.Crew.Enthusiasm;
            }

            Provision = prov / nofCrew;
            OnFleetConditionUpdated?.Invoke();
        }

        /// <summary>
        /// Effects are summed over all active modifiers, and each total is divided by 24 before it
        /// is added to every ship. For example, a morale total of -12 takes 0.5 per hour.
        /// </summary>
        private void ApplyModifiers()
        {
            ModifierEffects.Clear();

            foreach (AModifier mod in ActiveModifiers) 
                ModifierEffects.AddEffects(mod.Effects);

            foreach (Ship ship in Ships)
            {
                ship.AddMoral(ModifierEffects.GetEffect(ModEffectTypes.Moral) / 24);
                ship.AddEnthusiasm(ModifierEffects.GetEffect(ModEffectTypes.Enthusiasm) / 24);
                ship.AddHull(ModifierEffects.GetEffect(ModEffectTypes.Hull) / 24);
                ship.AddDurability(ModifierEffects.GetEffect(ModEffectTypes.Durability) / 24);
                ship.AddProvision(ModifierEffects.GetEffect(ModEffectTypes.Provision) / 24);
            }                                         
        }

        /// <summary>
        /// Modifiers advance before the active list is built, so a modifier that turns on this hour
        /// takes effect in the same hour.
        /// </summary>
        public void NewHour()
        {
            foreach (AModifier mod in Modifiers) mod.NewHour();
            UpdateActiveModifierList();            
            ApplyModifiers();
            UpdateState();
        }

        private void UpdateActiveModifierList()
        {
            ActiveModifiers.Clear();

            foreach (AModifier mod in Modifiers)
            {
                if (mod.IsActive) ActiveModifiers.Add(mod);
            }
            
            // Loops over a copy so that inactive temporary modifiers can be removed from the list
            // during the loop.
            foreach (AModifier mod in TemporaryModifiers.ToList())
            {
                if (mod.IsActive) ActiveModifiers.Add(mod);
                else TemporaryModifiers.Remove(mod);
            }

            // Zone modifiers count as active for as long as they are present.
            foreach (AModifier mod in ZoneModifiers.Values)            
                ActiveModifiers.Add(mod);            
        }

        public void NewDay()
        {
            foreach (AModifier mod in Modifiers) mod.NewDay();
            foreach (AModifier mod in TemporaryModifiers) mod.NewDay();
        }

        public void NewCell()
        {
            foreach (AModifier mod in Modifiers) mod.NewCell();
        }

        /// <summary>
        /// Every ship gets 50 provision and full hull and durability back before the summary is
        /// refreshed.
        /// </summary>
        public void PrepareToVoyage(ContratoData data)
        {
            foreach(Ship ship in Ships)
            {
                ship.Cargo.SetProvision(50);
                ship.PrepareNewVoyage();
            }
            
            UpdateState();
        }

        /// <summary>
        /// Names must be unique, because Dictionary.Add throws when a second modifier arrives under
        /// the same name.
        /// </summary>
        public void AddZoneModifier(string name, AModifier modifier)
        {
            ZoneModifiers.Add(name, modifier);
        }

        public void RemoveZoneModifier(string name)
        {
            ZoneModifiers.Remove(name);
        }

        /// <summary>
        /// The repair joins the temporary modifiers and is removed in the first hour it reports
        /// inactive.
        /// </summary>
        public void StartRepair(int days, float repairSpeed)
        {
            TemporaryModifiers.Add(new MdfFleetRepair(days, repairSpeed));
        }        
    }
}
