/*
 * Drives the royal office screen of a Godot scene: it wires its child panels to the game's
 * PadronReal and Tempus objects, then listens for the player entering and leaving the Casa.
 * Entering without a contract starts a chain of sponsor speech, Casa introduction and demo
 * contract, ending in the office with the go-to-sea button. Entering with a contract shows an
 * outcome panel whose close leads to the voyage results and then a new target pick. Most screen
 * changes first call DeactivateAll, so only the panels enabled afterwards stay visible.
 * ConnectNodes must run before LoadMundi, since the handlers need PadronReal from the former and
 * Player from the latter.
 */
using Godot;
using MechanicaMundi;
using OmResources;
using System;
using Utils;
namespace ImagoMundi;

public partial class UiPadronReal : CanvasLayer
{
    #region Variables

    PadronReal PadronReal;
    Tempus Tempus;

    Player Player;

    Casa Casa;

    [Export] public PrPie PrPie { get; set; }

    [Export] public ContratoPnl ContratoPnl { get; set; }
    [Export] public VoyagePnl VoyagePnl { get; set; }
    [Export] public AdelantadosPnl AdelantadosPnl { get; set; }

    [Export] public SponsorPanel SponsorPanel { get; set; }
    [Export] public PadronIntroductionPnl PadronIntroductionPnl { get; set; }

    [Export] public PadronTopPnl TopPnl { get; set; }

    [Export] public Button ButtonGoToLocus { get; set; }
    [Export] public DemoCompletePanel DemoCompletePanel { get; set; }
    #endregion

    #region Godot API
    /// <summary>
    /// Godot calls this once the node is ready; ButtonGoToLocus must be assigned in the scene, or
    /// the subscription throws a NullReferenceException.
    /// </summary>
    public override void _Ready()
    {
        // connect Godot Events
        ButtonGoToLocus.ButtonUp += ButtonGoToLocus_ButtonUp;
    }

    #endregion

    #region In Signals
    /// <summary>
    /// Stores PadronReal and Tempus for the later handlers, then ends with DeactivateAll so the
    /// layer starts with every panel hidden.
    /// </summary>
    public void ConnectNodes(PadronReal padronReal, Tempus tempus)
    {
        // set variables
        PadronReal = padronReal;
        Tempus = tempus;

        PrPie.ConnectNodes(this);

        // connect forms 
        ContratoPnl.ConnectNodes(padronReal);
        AdelantadosPnl.ConnectNodes(padronReal);
        PadronIntroductionPnl.ConnectNodes(this);

        // connect
        VoyagePnl.ConnectNodes(this);

        DeactivateAll();
    }
    #endregion

    #region Public

    /// <summary>
    /// The Casa event handlers can only fire after this subscribes them, and they rely on the
    /// Player cached here.
    /// </summary>
    public void LoadMundi(Mundi mundi)
    {
        // set variables
        Player = mundi.Player;
        Casa = Player.Nation.Casa;

        // start Godot Methods and Subscribtions
        AdelantadosPnl.LoadMundi(mundi);
        ContratoPnl.LoadMundi(mundi);
        VoyagePnl.LoadMundi(mundi);
        TopPnl.LoadMundi(mundi);

        mundi.Player.OnPlayerInCasa += SgnlPlayerInCasa;
        mundi.Player.CasaLeaved += Player_CasaLeaved;
    }

    public void OnPadronIntroductionClosed()
    {
        PadronIntroductionPnl.Activate(false);

        // The demo contract must exist before OnContratoSigned ends the pick and leaves modal
        // mode.
        Player.Contrato.DemoContrato();

        OnContratoSigned();
    }

    /// <summary>
    /// Hides the results and hands over to ContratoPnl to pick the next target.
    /// </summary>
    public void OnVoyageResultsClosed()
    {
        this.VoyagePnl.Activate(false);
        this.StartTargetSelect();
    }

    /// <summary>
    /// Opens the office with the go-to-sea button, shown after DeactivateAll, which hides it.
    /// </summary>
    public void OnContratoSigned()
    {
        PadronReal.TargetsLayer.EndTargetSelect();
        this.DeactivateAll();
        this.ShowOffice();
        ButtonGoToLocus.Show();
        PadronReal.UiImagoMundi.ExitModalMode();
    }

    /// <summary>
    /// Reached when the outcome panel closes: it shows the office with the voyage results on top,
    /// but without the go-to-sea button.
    /// </summary>
    public void CompleteCurrentContrato()
    {
        this.DeactivateAll();
        this.ShowOffice();
        this.VoyagePnl.Activate(true);
    }
    #endregion

    #region Private

    private void ShowSponsorInfo()
    {
        this.DeactivateAll();
        PadronReal.UiImagoMundi.EnterModalMode();
        string text = BBCodeBuilder.AddParagraph(ResLocales.GetText("NewGameStart", "SponsorSpeech"));
        Texture2D texture = GD.Load<Texture2D>("res://padronReal/materials/textures/sponsor.png");

        // Closing the sponsor speech chains to the Casa introduction, which in turn chains to
        // OnPadronIntroductionClosed.
        SponsorPanel.ActionOnExit = ShowContratoIntroduction;
        SponsorPanel.Activate(true, text, texture);
    }

    private void ShowContratoIntroduction()
    {
        this.DeactivateAll();
        PadronReal.UiImagoMundi.EnterModalMode();
        string text = BBCodeBuilder.AddParagraph(ResLocales.GetText("NewGameStart", "CasaIntroduction"));
        Texture2D texture = GD.Load<Texture2D>("res://ui/textures/casa.png");

        PadronIntroductionPnl.ActionOnExit = OnPadronIntroductionClosed;
        PadronIntroductionPnl.Activate(true, text, texture);
    }

    /// <summary>
    /// Without a contract it starts the new-game sponsor chain and returns; otherwise it switches
    /// to the office state in modal mode and shows the demo outcome.
    /// </summary>
    private void SgnlPlayerInCasa()
    {
        // if not have Contrato then show sponsor info
        if (!Player.HasContrato)
        {
            this.ShowSponsorInfo();
            return;
        }

        PadronReal.UiImagoMundi.ChangeState(UiImagoMundi.State.PadronReal);
        this.DeactivateAll();
        PadronReal.UiImagoMundi.EnterModalMode();

        // Closing the result leads to the voyage results in the office, whose new-contract button
        // starts the next pick.
        DemoCompletePanel.ActionOnExit = () =>
        {
            PadronReal.UiImagoMundi.ExitModalMode();
            this.CompleteCurrentContrato();
        };

        string key;

        // A voyage counts as expired after more than 150 days since its start. This only matters
        // when neither goal was met: 151 days with nothing done gives "failure", while 100 days
        // gives "not_completed".
        bool isExpired = Player.Voyage.CurrentDate - Player.Voyage.StartDate > System.TimeSpan.FromDays(150);

        // The two flags select one of four text keys, and the expiry check splits the last case.
        if (Player.DEMO_MissionComplete && Player.DEMO_MargaritaFound)
            key = "completed_full";
        else if (Player.DEMO_MissionComplete && !Player.DEMO_MargaritaFound)
            key = "completed_santo-domingo_only";
        else if (!Player.DEMO_MissionComplete && Player.DEMO_MargaritaFound)
            key = "completed_margarita_only";
        else
            key = isExpired ? "failure" : "not_completed";

        string text = BBCodeBuilder.AddParagraph(ResLocales.GetText("demo", key));
        Texture2D texture = GD.Load<Texture2D>("res://padronReal/materials/textures/sponsor.png");

        DemoCompletePanel.Activate(true, text, texture);

        // The label follows the same case order as the text key; only the not_completed case gets
        // a different label.
        DemoCompletePanel.ButtonClose.Text =
            Player.DEMO_MissionComplete && Player.DEMO_MargaritaFound ? "⩥ Конец демонстрационной версии" :
            Player.DEMO_MissionComplete && !Player.DEMO_MargaritaFound ? "⩥ Конец демонстрационной версии" :
            !Player.DEMO_MissionComplete && Player.DEMO_MargaritaFound ? "⩥ Конец демонстрационной версии" :
            isExpired ? "⩥ Конец демонстрационной версии" : "⩥ Закрыть";
    }

    /// <summary>
    /// Without a contract this returns at once, so the sponsor and introduction panels opened in
    /// the Casa are left as they are; otherwise only the outcome panel is hidden.
    /// </summary>
    private void Player_CasaLeaved(object sender, Player.PlayerLeaveCasaEventArgs e)
    {
        if (!Player.HasContrato)
            return;

        DemoCompletePanel.Activate(false);
    }

    /// <summary>
    /// Hides every panel and the go-to-sea button, and callers then re-enable what they need. A new
    /// panel added to the layer should be hidden here too.
    /// </summary>
    void DeactivateAll()
    {
        PrPie.Hide();

        ContratoPnl.Activate(false);
        VoyagePnl.Activate(false);
        AdelantadosPnl.Activate(false);

        SponsorPanel.Activate(false);
        PadronIntroductionPnl.Activate(false);

        TopPnl.Activate(false);

        ButtonGoToLocus.Hide();

        DemoCompletePanel.Activate(false);
    }

    /// <summary>
    /// The office: its pie of panels and its top panel.
    /// </summary>
    void ShowOffice()
    {
        PrPie.Show();
        TopPnl.Activate(true);
    }

    void StartTargetSelect()
    {
        this.ContratoPnl.SelectTarget();
    }

    /// <summary>
    /// Sets sail: the UI switches to Locus, the fleet leaves port on a course of -130, and time is
    /// unpaused so the world starts running.
    /// </summary>
    void ButtonGoToLocus_ButtonUp()
    {
        this.ButtonGoToLocus.Hide();
        PadronReal.UiImagoMundi.ChangeState(UiImagoMundi.State.Locus);
        Player.Fleet.LeavePort();
        Player.Fleet.SetCourse(-130);
        Tempus.SetPause(false);
    }
    #endregion
}
