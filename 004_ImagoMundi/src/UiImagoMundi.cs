using Godot;
using MechanicaMundi;
using System.Collections.Generic;
using Utils;

namespace ImagoMundi;

public partial class UiImagoMundi : CanvasLayer
{
    /// <summary> Indica en qué estado se encuentra la escena principal. Solo una a la vez puede estar activa </summary>
    private State currentState = State.Portolan;
    private State previousState = State.Portolan;

    /// <summary> Contiene todos los posibles estados </summary>
    public enum State
    {
        Locus,
        Portolan,
        PadronReal
    }

    private Tempus Tempus;
    private Locus Locus;
    private Portolan Portolan;
    private PadronReal PadronReal;
    private Camera Camera;

    [Export]
    public EventNode EventNode { get; set; }
    [Export]
    public TextureButton ButtonHelp { get; set; }
    [Export]
    public TasksPanel TasksPanel { get; set; }

    private PauseMenu PauseMenuNode;
    private HintMenu HintMenu;
    private TextureButton bt_hint;

    private MechanicaMundi.Player Player;
    public ImagoMundi ImagoMundi;
    private Control[] allUiNodes;

    private TopPnl TopPnl;
    private InfoPanel InfoPanel;
    private MapsPnl MapsPnl;
    public ModifiersPnl ModifiersPnl;
    public NoticeNode NoticeNode;
    public ArmillarySphere ArmillarySphere;
    public UiCompass UiCompass;

    private AUnit _focalUnit;

    private Dictionary<Control, bool> nodesVisibility = [];

    public override void _Ready()
    {
        ModifiersPnl = GetNode<ModifiersPnl>("ModifiersPnl");
        TopPnl = GetNode<TopPnl>("TopPnl");
        InfoPanel = GetNode<InfoPanel>("InfoPanel");
        MapsPnl = GetNode<MapsPnl>("MapsPnl");
        ArmillarySphere = GetNode<ArmillarySphere>("SphereContainer/ArmillarySphere");
        UiCompass = GetNode<UiCompass>("CompassContainer/UiCompass");
        NoticeNode = GetNode<NoticeNode>("NoticeNode");
        PauseMenuNode = GetNode<PauseMenu>("PauseMenuNode");
        HintMenu = GetNode<HintMenu>("HintMenu");
        bt_hint = GetNode<TextureButton>("bt_hint");

        EventNode.Hide();
        NoticeNode.Hide();
        HintMenu.Hide();

        // These are the panels saved and hidden in modal mode. PauseMenuNode, HintMenu and bt_hint
        // are not included, so they keep their visibility. Exported members must be assigned in
        // the scene, or modal mode throws on a null entry.
        allUiNodes = [ModifiersPnl, TopPnl, MapsPnl, ArmillarySphere, UiCompass,
            EventNode, NoticeNode, ButtonHelp, TasksPanel];

        bt_hint.Pressed += HintMenu.Activate;
    }
    
    public override void _Process(double delta)
    {
    }

    /// <summary> Conecta todas las redes de nodos con nodos concretos y globales del juego </summary>
    public void ConnectNodes(ImagoMundi mundiImago, Tempus tempus)
    {
        Tempus = tempus;
        ImagoMundi = mundiImago;
        Locus = ImagoMundi.Locus;
        Portolan = ImagoMundi.Portolan;
        PadronReal = ImagoMundi.PadronReal;
        Camera = ImagoMundi.Camera;

        //Llamada a las acciones de conexión locales que no se hayan gestionado anteriormente en el _Ready()
        ArmillarySphere.ConnectNodes(tempus);
        MapsPnl.ConnectNodes(this);
        EventNode.ConnectNodes(tempus);
        NoticeNode.ConnectNodes(this, Tempus);
        PauseMenuNode.ConnectNodes(this);
        TasksPanel.ConnectNodes(this);

        TopPnl.Show();            //Muestro el submenú top que ya se pudo cargar bien
        ModifiersPnl.Show();           
        MapsPnl.Show();
        ArmillarySphere.Show();
        UiCompass.Show();

        // All views are left inactive while currentState keeps its value, so a later ChangeState
        // to that same state returns without activating anything.
        SetDefault();
    }

    /// <summary> Actualizar en futuros cambios </summary>
    private void SetDefault()
    {
        Portolan.Activate(false);
        PadronReal.Activate(false);
        Locus.Activate(false);
    }

    /// <summary>Iniciar juego, nuevo o de parida recomendando </summary>
    public void StartGame(bool new_game)
    { 
        Visible = true;
        
        if (!new_game)
        {
            // Player is set by LoadMundi, which must run before a loaded game starts. At the home
            // port the view is not switched here.
            if (Player.IsInHomePort)
            {
                return;
            }
            // currentState is forced to Portolan so the switch to Locus never returns early, even
            // when Locus is already current. This turns the Locus view, camera and music back on
            // after SetDefault switched every view off.
            currentState = State.Portolan;
            ChangeState(State.Locus);
        }

    }

    /// <summary> Función para cambiar de estado-escena en la que el usuario probablemente querrá cambiar a menudo </summary>
    public void ChangeState(State state)
    {    
        if (currentState == state)
        {
            return;
        }

        // All three views are deactivated so only the one chosen below stays active.
        SetDefault();

        if (previousState != currentState)
        {
            previousState = currentState;
        }

        currentState = state;

        // This reads the new state, so the assignment above must come first.
        ImagoMundi.BackgroundSounds.SetMusicByUiState(currentState);

        switch (currentState)
        {
            case State.Locus:
                Locus.Activate(true);
                Camera.ChangeState(Camera.State.Locus);
                break;
            case State.Portolan:
                Portolan.Activate(true);
                Camera.ChangeState(Camera.State.Portolan);
                break;
            case State.PadronReal:
                PadronReal.Activate(true);
                Camera.ChangeState(Camera.State.PadronReal);
                break;
        }
    }

    public void LoadPreviousState()
    {
        ChangeState(previousState);
    }

    public void LoadMundi(Mundi mundi)
    {
        Player = mundi.Player;

        TopPnl.LoadMundi(mundi);
        InfoPanel.LoadMundi(mundi);
        TasksPanel.LoadMundi(mundi);

        Player.OnPlayerInCasa += OnPlayerInCasa;
        Player.CasaLeaved += Player_CasaLeaved;
    }

    public void SetFocalUnit(AUnit unit)
    {
        TopPnl.SetFocalUnit(unit);
        ModifiersPnl.SetFocalUnit(unit);

        // The previous fleet is unsubscribed first so only the current focal fleet can pause time,
        // and passing the same fleet twice still leaves a single handler.
        if (_focalUnit is Fleet oldFleet)
            oldFleet.OnSelectNextCoastal -= OnFocalSelectNextCoastal;
        _focalUnit = unit;

        //Si la unidad es flota, intercambia valores con el Compass
        if (unit is Fleet fleet)
        {
            UiCompass.SetFocalFleet(fleet);
            fleet.OnSelectNextCoastal += OnFocalSelectNextCoastal;
        }

        Tempus.SetFocalUnit(unit);
        EventNode.SetFocalUnit(unit);
        NoticeNode.SetFocalUnit(unit);
    }

    /// <summary>
    /// The list of coasts is ignored; only the event itself matters.
    /// </summary>
    private void OnFocalSelectNextCoastal(List<VecInt2> p) => SgnlSelectNextCoastal();

    public void SgnlSelectNextCoastal()
    {
        //Pausa el juego
        Tempus.SetPause(true);
        // Play stays disabled so the player cannot resume until NextCoastalSelected re-enables it.
        Tempus.PlayDisable(true);
        ChangeState(State.Locus);
    }

    public void NextCoastalSelected()
    {
        Tempus.SetPause(false);
        Tempus.PlayDisable(false);
    }

    public void FleetOnShallow()
    {
        Tempus.SetPause(true);
        Tempus.PlayDisable(true);
        ChangeState(State.Locus);
    }

    public void NewHour()
    {
        ModifiersPnl.NewHour();
    }

    public void NewDay()
    {

    }

    /// <summary> Pasa a modo en el que se ocultarán los paneles, en un futuro cuando haya más elementos en la UI </summary>
    public void EnterModalMode()
    {
        //Si el diccionario que guarda que el estado de los nodos no está vacío
        //Significa que aún no ha salido del modo modal
        if (nodesVisibility.Count > 0)
            return;

        //Guarda el estado de los paneles asignándoles un Dictionary<Control(Key), bool(set)> y los oculta
        foreach (Control c in allUiNodes)
        {
            // Add throws on a duplicate key. The early return above stops a second call from
            // reaching it and from overwriting the saved states with hidden ones.
            nodesVisibility.Add(c, c.Visible);
            c.Hide();
        }
    }

    /// <summary> Sale del modo modal </summary>
    public void ExitModalMode()
    {
        //Restaura cada estado visible de cada panel restaurando el valor guardado en el Dictionary
        foreach (var pair in nodesVisibility)
            pair.Key.Visible = pair.Value;

        //Limpia la lista de estado de botones "convertiendo" el diccionario de todo vacío para permitir usarlo de nuevo
        nodesVisibility.Clear();
    }

    private void OnPlayerInCasa()
    {
        ChangeState(State.PadronReal);
        
        Tempus.SetPause(true);
        // With a contract the panels stay visible and only time is paused.
        if (Player.HasContrato)
        {
            return;
        }

        // Storing false as the saved state keeps these panels hidden when ExitModalMode restores
        // them. With no dialog open, these entries make the dictionary non-empty, so
        // EnterModalMode returns early until ExitModalMode or leaving the Casa clears them.
        nodesVisibility[ModifiersPnl] = false;
        nodesVisibility[TopPnl] = false;
        nodesVisibility[MapsPnl] = false;
        nodesVisibility[ArmillarySphere] = false;
        nodesVisibility[UiCompass] = false;
        nodesVisibility[TasksPanel] = false;

        ModifiersPnl.Hide();
        TopPnl.Hide();
        MapsPnl.Hide();
        ArmillarySphere.Hide();
        UiCompass.Hide();
        TasksPanel.Hide();
    }

    private void Player_CasaLeaved(object sender, Player.PlayerLeaveCasaEventArgs e)
    {
        // The hidden states saved on entering the Casa are dropped, so the next modal dialog
        // saves and restores these panels afresh.
        foreach (Control c in new Control[] { ModifiersPnl, TopPnl, MapsPnl, ArmillarySphere, UiCompass, TasksPanel })
            nodesVisibility.Remove(c);
        ModifiersPnl.Show();
        TopPnl.Show();
        MapsPnl.Show();
        ArmillarySphere.Show();
        UiCompass.Show();
        TasksPanel.Show();
    }
}
