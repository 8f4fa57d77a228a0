/*
 * Base for a fleet-commanding actor, player or bot, that wraps a saved AdelantadoData record and
 * builds its nation link, contract, voyage, cartograph and fleet from it. The fleet reports
 * ported, left-port, horizon-land and unknown-water events through the public Fleet* methods.
 * These methods update shared state such as CurrentPort and the contract, then hand off to
 * abstract hooks that subclasses implement. Clock ticks flow down through NewHour, NewDay and
 * MundiProcess to the fleet, and VoyageResult scores a finished voyage into reputation and appends
 * it to the saved chronicles.
 */
using System.Numerics;
using HexTerra;
using Utils;
using Newtonsoft.Json;

namespace MechanicaMundi;

public abstract class AAdelantado
{
    public Mundi Mundi;
    public Terra Terra;
    /// <summary>
    /// Saved state. The reputation and chronicles written here are what gets serialized.
    /// </summary>
    private readonly AdelantadoData _data;

    public AAdelantado(AdelantadoData data, Mundi mundi)
    {
        Mundi = mundi;
        Terra = mundi.Terra;
        // Must be set before the nation lookup, because NationName reads _data.
        _data = data;
        // A missing or null nation throws, so an actor never exists without a Nation and therefore
        // a HomePort.
        if (mundi.TryGetNation(NationName, out var nation) && nation != null) Nation = nation;
        else throw new InvalidOperationException($"Nation for '{data.AdelantadoName}' not found in Mundi");
        Contrato = new(data);
        Voyage = new(this, mundi.Chronos);
        // Cartograph is built before Fleet because the fleet takes it as a constructor argument.
        Cartograph = new(data.CognitaData, mundi);
        Fleet = new(this, Cartograph, mundi);
    }

    public Nation Nation { get; private set; }
    public AdelantadoData GetData() => _data;
    public string AdelantadoName => _data.AdelantadoName;
    public int AdelNum => _data.AdelNum;
    public int Reputation => _data.Reputation;
    public string NationName => _data.NationName;
    public FleetData FleetData => _data.FleetData;
    public Cartograph Cartograph { get; }
    public Fleet Fleet { get; }
    public Voyage Voyage { get; }
    public Contrato Contrato { get; }
    public bool HasContrato => Contrato.ContratoType != ContratoTypes.NoContrato;
    public Settlement HomePort => Nation.HomePort;
    /// <summary>
    /// True only while CurrentPort is set by FleetPorted and not yet cleared by FleetLeftPort.
    /// </summary>
    public bool IsInHomePort => CurrentPort == HomePort;
    public Settlement CurrentPort;
    public List<VoyageResultData> VoyageChronicles => _data.VoyageChronicles;
    public abstract void SetStartPosition();

    /// <summary>
    /// Loads the contract first so the fleet prepares from the same data.
    /// </summary>
    public void NewContrato(ContratoData data)
    {
        Contrato.LoadContrato(data);
        Fleet.PrepareToVoyage(data);
    }


    /// <summary>
    /// Called after each unknown-waters step. It is empty here and overridden where a view must
    /// react.
    /// </summary>
    public virtual void UpdateCognita()
    {
    }

    public void FleetPorted(Settlement baySettlement)
    {
        CurrentPort = baySettlement;
        FleetPortedOverride(baySettlement);
    }

    public void FleetTerraOnHorizon(HashSet<VecInt2> incognitaCoastals)
    {
        Voyage.Cronista.TerraOnHorizon(incognitaCoastals);
        TerraOnHorizon(incognitaCoastals);
    }

    /// <summary>
    /// Only the ocean and coastal areas touch the contract. In any other area only UpdateCognita
    /// runs.
    /// </summary>
    public void FleetIncognitaWaters()
    {
        if (Fleet.SailingArea == SailingAreas.Ocean)
        {
            Contrato.CheckNewOceanic(Fleet.Coor);
        }

        if (Fleet.SailingArea == SailingAreas.Coastal)
        {
            Contrato.CheckNewCoastal(Fleet.Coor);
            Voyage.Cronista.IncognitaCoastal(Fleet.Coor);
        }

        UpdateCognita();
    }

    public abstract void TerraOnHorizon(HashSet<VecInt2> incognitaHorizonCoastals);

    public void FleetLeftPort(Settlement baySettlement)
    {
        CurrentPort = null;
        // Only leaving the home port starts a voyage, numbered one past the chronicles: with two
        // recorded voyages the new one is 3. Leaving any other port keeps the current voyage.
        if (baySettlement == HomePort) Voyage.StartVoyage(VoyageChronicles.Count + 1);
        FleetLeftPortOverride(baySettlement);
    }

    public void NewHour()
    {
        Fleet.NewHour();
    }

    public void NewDay()
    {
        Voyage?.Cronista.NewDay();
        Fleet.NewDay();
    }

    public void MundiProcess(float temp, float hourFract)
    {
        Fleet.MundiProcess(temp, hourFract);
    }

    protected abstract void FleetPortedOverride(Settlement baySettlement);
    protected abstract void FleetLeftPortOverride(Settlement baySettlement);
    private void AddReputation(int r) => _data.Reputation += r;

    /// <summary>
    /// Reputation is the sum of count times points for each discovery kind, plus the same for
    /// secondary discoveries. For example, two discoveries worth 5 each and one secondary worth 3
    /// add 13. Appending to the chronicles raises their count, which the Casa-visit checks compare
    /// with the voyage number.
    /// </summary>
    public void VoyageResult(VoyageResultData voyageResult)
    {
        // считаем репутацию
        int addedReputation = 0;
        foreach (var discoveryItem in voyageResult.Discoveries)
            addedReputation += discoveryItem.Value * DiscoveryPoints.GetPointsForDiscovery(discoveryItem.Key);

        foreach (var discoveryItem in voyageResult.SecondaryDiscoveries)
            addedReputation += discoveryItem.Value * DiscoveryPoints.GetPointsForSecondaryDiscovery(discoveryItem.Key);

        AddReputation(addedReputation);

        voyageResult.NumVoyage = Voyage.NumVoyage;
        voyageResult.StartDate = Voyage.StartDate;
        voyageResult.FinalDate = Voyage.CurrentDate;
        voyageResult.AddedReputation = addedReputation;
        _data.VoyageChronicles.Add(voyageResult);
    }

    public void AddLog(string msg)
    {
        GLog.Write($"{AdelantadoName}: {msg}", AdelantadoName);
    }
}
