/*
 * Human-controlled adelantado that turns fleet and port events into C# events for a view layer:
 * focus changes, cognita updates, entering and leaving the home Casa, and signed contracts.
 * Arrival at the home port reports the finished voyage and opens the Casa, leaving it raises
 * CasaLeaved, and picking a target signs a contract. Every port arrival also autosaves. Two demo
 * mission flags are set on reaching named settlements and stored in PlayerData.
 */
using System.Numerics;
using HexTerra;
using Utils;
using Newtonsoft.Json;

namespace MechanicaMundi;

public class Player : AAdelantado
{
    private readonly PlayerData _data;
    public event Action<AUnit> OnFocalUnitChanged;
    public event Action<Vector2> OnCognitaUpdated;

    public event Action OnPlayerInCasa;
    public event EventHandler<PlayerLeaveCasaEventArgs> CasaLeaved;
    public event Action OnPlayerLeaveCasa;
    public event Action OnContratoSigned;

    public record PlayerLeaveCasaEventArgs;

    public bool DEMO_MissionComplete
    {
        get => _data.DEMO_MissionComplete;
        set => _data.DEMO_MissionComplete = value;
    }

    public bool DEMO_MargaritaFound
    {
        get => _data.DEMO_MargaritaFound;
        set => _data.DEMO_MargaritaFound = value;
    }

    public Player(PlayerData data, Mundi mundi) : base(data.AdelantadoData, mundi)
    {
        _data = data;
    }

    /// <summary>
    /// Places the fleet, focuses it, sets its course from the cartograph for its cell, puts it in
    /// port and caches its neighbour cells.
    /// </summary>
    public override void SetStartPosition()
    {
        Fleet.SetStartPosition();
        SetFocalUnit(Fleet);
        Fleet.Course = Cartograph.CourseOnCell(Fleet.Position, Fleet.Coor);
        Fleet.EnterPort();
        Fleet.Neibs = Terra.GetNeighbours(Fleet.Coor);
    }

    public void SetFocalUnit(AUnit unit)
    {
        OnFocalUnitChanged?.Invoke(unit);
    }

    /// <summary>
    /// Passes the fleet position so listeners can refresh the explored area around it.
    /// </summary>
    public override void UpdateCognita()
    {
        OnCognitaUpdated?.Invoke(Fleet.Position);
    }

    protected override void FleetPortedOverride(Settlement baySettlement)
    {
        Cartograph.AddPortSettlement(baySettlement);
        // A home arrival reports the voyage and opens the Casa before the chronicler records the
        // return. Any other port is recorded as a plain port call.
        if (baySettlement == HomePort)
        {
            VisitCasa();
            Voyage.Cronista.FleetCameHomePort();
        }
        else
        {
            Voyage.Cronista.FleetPorted(baySettlement);
        }

        // Runs after the port handling above, in both branches.
        Mundi.AutoSave();

        // DEMO missions:
        if (baySettlement.SettlName == "Санто-Доминго") DEMO_MissionComplete = true;
        if (baySettlement.SettlName == "Маргарита") DEMO_MargaritaFound = true;
    }

    private void VisitCasa()
    {
        // Only a voyage not yet in the chronicles is reported: voyage 0 has not started, and a
        // voyage entered again at a start or load has been scored already.
        if (Voyage.NumVoyage > VoyageChronicles.Count) Nation.Casa.VerifyVoyageResult(this, Contrato.NewCognitaCells);
        OnPlayerInCasa?.Invoke();
    }

    protected override void FleetLeftPortOverride(Settlement baySettlement)
    {
        if (baySettlement == HomePort)
        {
            LeaveCasa();
        }
    }

    private void LeaveCasa()
    {
        CasaLeaved?.Invoke(this, new PlayerLeaveCasaEventArgs());
    }

    public void ContratoTargetSelected(VecInt2 coor)
    {
        // The contract is loaded before OnContratoSigned fires, so listeners see the new contract.
        NewContrato(Nation.Casa.GetContrato(this, coor));
        OnContratoSigned?.Invoke();
    }

    /// <summary>
    /// A horizon coastal counts only if none of its neighbours is already a horizon coastal or
    /// charted. For example, of three horizon cells where one borders a known coast, two remain,
    /// and a single notice covers them all.
    /// </summary>
    public override void TerraOnHorizon(HashSet<VecInt2> incognitaHorizonCoastals)
    {
        HashSet<VecInt2> incognitaHorizonNotifyCoastals = new();

        // check coastal tiles on horizon without explored coastals or coasts in neibs
        foreach (var coastal in incognitaHorizonCoastals)
        {
            bool realHorizon = true;

            foreach (var neib in Terra.GetNeighbours(coastal))
            {
                if (Cartograph.IsHorizonCoastal(neib) || Cartograph.IsCognita(neib))
                {
                    realHorizon = false;
                    break;
                }
            }

            if (realHorizon) incognitaHorizonNotifyCoastals.Add(coastal);
        }

        // ----------------- для игрока оповещения о невиданной земле на горизонте:
        if (incognitaHorizonNotifyCoastals.Count > 0) Fleet.Notify(NoticeTypes.TerraOnHorizon);
    }
}

/// <summary>
/// Save record for the player: the adelantado data plus the two demo mission flags.
/// </summary>
public class PlayerData
{
    [JsonProperty] public AdelantadoData AdelantadoData { get; set; } = new();
    [JsonProperty] public bool DEMO_MissionComplete { get; set; }
    [JsonProperty] public bool DEMO_MargaritaFound { get; set; }

    [JsonConstructor]
    public PlayerData()
    {
    }
}
