/*
 * A fleet unit that owns its ships and the helpers that steer, navigate and supply it, and passes
 * the game clock and map events on to them. The constructor builds the ships from the adelantado's
 * fleet data, then a player or bot pilot, then the autopilot, navigator and quartermaster, all
 * sharing this fleet, and finally loads the saved route. Sailing mode and sails change only
 * through methods that raise events, so listeners stay in step. Each frame MundiProcess moves the
 * fleet by the pilot's velocity unless it is in port.
 */
using Utils;

namespace MechanicaMundi
{
    public class Fleet : AUnit
    {
        public readonly APilot Pilot;
        private readonly FleetData _fleetData;

        public AutoPilot AutoPilot { get; }
        public Navigator Navigator { get; }
        public string NationName => Adelantado.NationName;
        public Quartermaster Quartermaster { get; }
        public float[] PolarDiagram => Pilot.PolarDiagram;
        public float MeanPolarSpeed => Pilot.MeanPolarSpeed;
        public Sails Sails { get; private set; }
        public float Course { get; set; }
        public bool IncognitaWaters { get; set; } = false;
        public Settlement BaySettlement => Navigator.BaySettlement;
        public List<Ship> Ships { get; set; } = new List<Ship>();
        public readonly Route HomeRoute = new Route();

        public event Action OnNewCell;
        public event Action OnSetSails;
        public event Action OnAutopilotFinished;
        public event Action OnHomeRouteUpdated;
        public event Action<List<VecInt2>> OnSelectNextCoastal;
        public event EventHandler<SailingModeChangedEventArgs> OnSailingModeChanged;
        public event Action<AGameEvent> OnEventActivated;
        public event Action<NoticeTypes> OnNotice;

        public event Action<AZone> OnZoneEnter;
        public event Action<AZone> OnZoneLeft;
        public event Action OnAutopilotTargetPointReached;

        public SailingModes SailingMode { get; private set; } = SailingModes.InPort;
        public SailingAreas SailingArea { get; private set; }

        public record SailingModeChangedEventArgs(SailingModes OldSailingMode, SailingModes NewSailingMode);

        /// <summary>
        /// Ships are created before the helpers, so the quartermaster's first state update in its
        /// constructor already sees every ship.
        /// </summary>
        public Fleet(AAdelantado adelantado, Cartograph cartograph, Mundi mundi) : base(adelantado.FleetData.UnitData, adelantado)
        {
            _fleetData = adelantado.FleetData;
            CreateShips();

            if (adelantado is Player) Pilot = new PlayerPilot(this, mundi);
            else Pilot = new BotPilot(this, mundi);
                        
            AutoPilot = new AutoPilot(this, Pilot, mundi);
            Navigator = new Navigator(this, cartograph, mundi);
            Quartermaster = new Quartermaster(this);

            LoadRoute(_fleetData.UnitData.RouteData);            
        }

        public void SetStartPosition()
        {
            Navigator.SetStartPosition();
        }

        private void CreateShips()
        {
            foreach (ShipData shipData in _fleetData.Ships)
            {
                Ships.Add(new Ship(shipData));
            }
        }

        /// <summary>
        /// Wind impact grows with the square root of force over 20, capped at 1. A force of 5 gives
        /// sqrt(0.25) = 0.5, and any force of 20 or more gives 1.
        /// </summary>
        public float GetWindImpact(float windForce)
        {
            float speed = windForce / 20;
            if (speed > 1) speed = 1;
            return MathF.Sqrt(speed);
        }

        public void PrepareToVoyage(ContratoData data)
        {
            Quartermaster.PrepareToVoyage(data);
        }
        
        public override void NewHour()
        {
            Pilot.NewHour();
            Quartermaster.NewHour();
        }
                
        public override void NewDay()
        {
            Quartermaster.NewDay();
        }
        
        /// <summary>
        /// Coor is updated before Navigator and Quartermaster run, so both see the new cell;
        /// subscribers are notified before the way home is requested.
        /// </summary>
        public override void NewCell(VecInt2 coor)
        {
            Coor = coor;            
            Navigator.FleetNewCell();
            Quartermaster.NewCell();            
            OnNewCell?.Invoke();            
            UpdateHomeRoute();
        }

        /// <summary>
        /// The way back to the home port is planned anew from each cell; the route arrives later,
        /// deferred.
        /// </summary>
        private void UpdateHomeRoute() =>
            Navigator.GetFleetDeferredRoute(Coor, Adelantado.HomePort.PortCoor, route =>
            {
                HomeRoute.Clear();
                HomeRoute.AddRoute(route);
                OnHomeRouteUpdated?.Invoke();
            });

        /// <summary>
        /// A null event is ignored and reaches no subscriber.
        /// </summary>
        public void ActivateEvent(AGameEvent ev) { if (ev != null) OnEventActivated?.Invoke(ev); }
        public void Notify(NoticeTypes notice) { OnNotice?.Invoke(notice); }
        public void AutopilotTargetPointReached() { OnAutopilotTargetPointReached?.Invoke(); }
        public VecInt2 GetCoastalTargetCell() => AutoPilot.GetCoastalTargetCell();
        public VecInt2 GetNextCoastalTargetCell() => AutoPilot.GetNextCoastalTargetCell();
        public bool InLeventik => Pilot.InLeventik;
        public int Leventik => Pilot.Leventik;
        public float Speed => Pilot.Speed;
        public Wind Wind => Pilot.Wind;
        public System.Numerics.Vector2 Velocity => Pilot.Velocity;

        /// <summary>
        /// The old mode is kept so that subscribers get both values. The event fires even when the
        /// new mode equals the old one.
        /// </summary>
        public void ChangeSailingMode(SailingModes newMode)
        {
            var oldMode = SailingMode;
            SailingMode = newMode;
            OnSailingModeChanged?.Invoke(this, new SailingModeChangedEventArgs(oldMode, newMode));
        }

        public void ChangeSailingArea(SailingAreas area)
        {
            SailingArea = area;
            UpSails();
        }

        /// <summary>
        /// Picks sails for the current area: full sails in the ocean, and elsewhere reefed sails in
        /// unknown waters or full sails otherwise. An anchored fleet keeps its anchor.
        /// </summary>
        public void UpSails()
        {
            if (Sails == Sails.Anchor) return;
            if (SailingArea == SailingAreas.Ocean) SetSails(Sails.FullSails);
            else
            {
                if (IncognitaWaters) SetSails(Sails.ReefSails);
                else SetSails(Sails.FullSails);
            }
        }

        /// <summary>
        /// No event fires when the sails already match, so repeated calls from UpSails stay silent.
        /// </summary>
        public void SetSails(Sails state)
        {
            if (Sails == state) return;
            Sails = state;
            OnSetSails?.Invoke();
        }

        /// <summary>
        /// Sails are reconsidered after every course change, which also lifts a drifting fleet back
        /// under sail.
        /// </summary>
        public void SetCourse(float course)
        {
            Pilot.SetCourse(course);
            UpSails();
        }

        /// <summary>
        /// Asks for a fresh path from the current cell to the end of the route's first sector. The
        /// answer arrives later through UpdateSector0.
        /// </summary>
        public void RouteOnShore()
        {
            Navigator.GetFleetDeferredRoute(Coor, Route.GetSectorEndCoor(0), UpdateSector0);
        }

        /// <summary>
        /// An empty route means no way to the sector end was found, so the route is cleared and a
        /// fleet sailing it stops through RouteFinished. Otherwise the first sector is replaced,
        /// UpdateRouteData is called, and a fleet already in route has its autopilot restarted.
        /// </summary>
        public void UpdateSector0(Route route)
        {
            if (route.IsEmpty)
            {
                Route.Clear();
                if (SailingMode == SailingModes.InRoute) RouteFinished();
            }
            else
            {
                Route.UpdateSector0(route);
                UpdateRouteData();
                if (SailingMode == SailingModes.InRoute) ActivateRoute();
            }
        }

        public void ActivateRoute()
        {
            ChangeSailingMode(SailingModes.InRoute);
            AutoPilot.ActivateRoute();
        }

        /// <summary>
        /// Stops the autopilot, sets the sails to drift, switches to plain course and then notifies
        /// listeners. CoastalSailingFinished uses the same steps in the same order.
        /// </summary>
        public void RouteFinished()
        {
            AutoPilot.Stop();
            SetSails(Sails.Drift);
            ChangeSailingMode(SailingModes.Course);
            OnAutopilotFinished?.Invoke();
        }

        public void ActivateCoastalSailing() => AutoPilot.ActivateCoastalSailing(false);

        public void SelectNextCoastal(List<VecInt2> targets)
        {
            OnSelectNextCoastal?.Invoke(targets);
        }

        /// <summary>
        /// The autopilot gets its target before the mode switch, so the mode-change event fires
        /// after the target is set.
        /// </summary>
        public void NextCoastalSelected(VecInt2 target)
        {            
            AutoPilot.NextCoastalSelected(target);
            ChangeSailingMode(SailingModes.CoastalSailing);         
        }

        public void CoastalSailingFinished()
        {
            AutoPilot.Stop();
            SetSails(Sails.Drift);
            ChangeSailingMode(SailingModes.Course);
            OnAutopilotFinished?.Invoke();
        }

        /// <summary>
        /// Anchoring first means later UpSails calls leave the sails alone until LeavePort. The
        /// adelantado is told about the port before any port event is raised.
        /// </summary>
        public void EnterPort()
        {            
            AutoPilot.Stop();
            SetSails(Sails.Anchor);
            ChangeSailingMode(SailingModes.InPort);
            IncognitaWaters = false;
            Pilot.EnterPort(BaySettlement);
            Adelantado.FleetPorted(BaySettlement);

            // A native village and a native landing place each raise their own event. One
            // non-native settlement, matched by its name, also raises the native-port event.
            if (BaySettlement.NationType == NationTypes.Native)
            {
                if (BaySettlement.SettlType == SettlTypes.Village)
                    ActivateEvent(new EvNativePort(Adelantado.Mundi, this));

                if (BaySettlement.SettlType == SettlTypes.LandingPlace)
                    ActivateEvent(new EvLandingPlace(Adelantado.Mundi, this));                
            }
            else if (BaySettlement.SettlName == "Санто-Доминго")
            {
                ActivateEvent(new EvNativePort(Adelantado.Mundi, this));                
            }            
        }

        /// <summary>
        /// Order matters here. ChangeSailingArea calls UpSails while the sails are still at anchor,
        /// so that call changes nothing, and the SetSails that follows leaves the fleet drifting in
        /// the bay.
        /// </summary>
        public void LeavePort()
        {
            ChangeSailingMode(SailingModes.Course);
            ChangeSailingArea(SailingAreas.Bay);
            SetSails(Sails.Drift);
            Adelantado.FleetLeftPort(BaySettlement);
        }

        public void EnteredZone(AZone zone)
        {
            OnZoneEnter?.Invoke(zone);
            Navigator.FleetEnteredZone(zone);
        }

        public void LeftZone(AZone zone)
        {
            OnZoneLeft?.Invoke(zone);
            Navigator.FleetLeftZone(zone);
        }

        /// <summary>
        /// In port, only a player's pilot keeps its wind updated, and the fleet does not move. At
        /// sea the pilot updates first, and then the position advances by velocity times temp
        /// divided by Gl.GameHour.
        /// </summary>
        public override void MundiProcess(float temp, float hourFract)
        {
            if (SailingMode == SailingModes.InPort)
            {
                if (Pilot is PlayerPilot playerPilot) playerPilot.UpdateWind(hourFract);
                return;
            }

            Pilot.Sailing(temp, hourFract);
            Position += temp * Velocity / Gl.GameHour;            
        }
    }
}
