/*
 * Computer-controlled adelantado driven by a state machine of four sailings: port, heading for the
 * contract target, exploring the coast, and returning home. Each state object is built once and
 * switched with ChangeSailing. The current state is kept in BotAdelData so a loaded game resumes
 * it, and SetStartPosition re-enters it. The loop runs from port, where the home visit signs a
 * contract, through a deferred route to ContratoTarget, then ExploreCoastal after horizon land or
 * the route's end, then HomeWay.
 */
using HexTerra;
using Utils;

namespace MechanicaMundi;

public class BotAdel : AAdelantado
{
    public int SufficientScorePoints = 50;

    public enum BotSailings
    {
        Port,
        ContratoTarget,
        ExploreCoastal,
        HomeWay
    }

    private readonly BotAdelData _data;

    private BotSailings Sailing
    {
        get => _data.Sailing;
        set => _data.Sailing = value;
    }

    private readonly Dictionary<BotSailings, ABotSailing> SailingsDic = new();

    public BotAdel(BotAdelData data, Mundi mundi) : base(data.AdelantadoData, mundi)
    {
        _data = data;

        InitSailings();
    }

    public override void SetStartPosition()
    {
        Fleet.SetStartPosition();
        // Re-enters the saved sailing so its fleet event handlers are attached after a start or
        // load.
        SailingsDic[Sailing]?.Enter();
    }

    private void InitSailings()
    {
        SailingsDic.Add(BotSailings.Port, new SmPort(this, Terra));
        SailingsDic.Add(BotSailings.ContratoTarget, new BsContratoTarget(this, Terra));
        SailingsDic.Add(BotSailings.ExploreCoastal, new BsCoastal(this, Terra));
        SailingsDic.Add(BotSailings.HomeWay, new BsHomeWay(this, Terra));
    }

    /// <summary>
    /// Exit runs before the switch so the old state's handlers are detached. Switching to the same
    /// mode exits it and enters it again.
    /// </summary>
    public void ChangeSailing(BotSailings mode)
    {
        SailingsDic[Sailing]?.Exit();
        Sailing = mode;
        SailingsDic[Sailing]?.Enter();
    }

    protected override void FleetPortedOverride(Settlement port)
    {
        Cartograph.AddPortSettlement(port);
        ChangeSailing(BotSailings.Port);
    }

    protected override void FleetLeftPortOverride(Settlement port)
    {
    }

    public void VisitCasa()
    {
        AddLog("VisitCasa");

        // рассказ о предыдущем вояже, если он ещё не в хрониках
        if (Voyage.NumVoyage > VoyageChronicles.Count) Nation.Casa.VerifyVoyageResult(this, Contrato.NewCognitaCells);

        // загружаем когниту из страны
        Cartograph.AddCognitaCells([.. Nation.Casa.Cartograph.CognitaCells]);

        // Выбор новой цели вояжа
        var newTarget = SelectContratoTarget(Nation.Casa.GetTargets());

        if (newTarget == VecInt2.None)
        {
            AddLog("--- bug -------------BotAdel----- no contrato target");
            return;
        }

        AddLog($"new contrato target {newTarget}");
        NewContrato(Nation.Casa.GetContrato(this, newTarget));

        // The route search is deferred, and StartRouteFound continues the flow when it completes.
        Cartograph.GetDeferredRoute(Fleet.Coor, Contrato.TargetCell, Fleet, StartRouteFound);
    }

    public void StartRouteFound(Route route)
    {
        // An empty route leaves the fleet in port with the contract already signed.
        if (route.IsEmpty)
        {
            AddLog("--- bug -------------BotAdel------no route to contrato target");
            return;
        }

        Fleet.NewRoute(route);
        Fleet.LeavePort();
        ChangeSailing(BotSailings.ContratoTarget);
    }

    /// <summary>
    /// Coastal targets always win. With two coastal and five oceanic candidates, one of the two
    /// coastal cells is picked at random. With both sets empty, VecInt2.None comes back and
    /// VisitCasa stops.
    /// </summary>
    private VecInt2 SelectContratoTarget((HashSet<VecInt2> coastal, HashSet<VecInt2> oceanic) targets)
    {
        // начинаем с приоритетных
        if (targets.coastal.Count != 0)
        {
            return targets.coastal.GetRandomItem();
        }

        if (targets.oceanic.Count != 0)
        {
            return targets.oceanic.GetRandomItem();
        }

        return VecInt2.None;
    }

    public override void TerraOnHorizon(HashSet<VecInt2> horizonCoastals)
    {
        // Land on the horizon only interrupts the run to the target; in other sailings it is
        // ignored.
        if (Sailing == BotSailings.ContratoTarget)
        {
            ChangeSailing(BotSailings.ExploreCoastal);
        }
    }

    /// <summary>
    /// A reached and a missed target both lead to coastal exploration.
    /// </summary>
    public void ContratoTargetReached(bool reached)
    {
        ChangeSailing(BotSailings.ExploreCoastal);
    }

    public void ExploreCoastalFinished()
    {
        ChangeSailing(BotSailings.HomeWay);
    }

    public void NoIncognitaCoastals()
    {
        ChangeSailing(BotSailings.HomeWay);
    }
}
