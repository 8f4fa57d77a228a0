/*
 * Runs the in-game pause menu: the pause action or the back button toggles it, pausing the scene
 * tree while it is shown. Its buttons hide the button list to open the settings panel, leave for
 * the main menu or quit to desktop, and both exits stop the jukebox first. It is passed to the
 * settings panel as that panel's owner, so the panel can reach AcceptGameSettings and
 * CloseGameSettingsPanel. ConnectNodes must run before accepting settings or going to the main
 * menu, since both use imagoMundi.
 */
using Godot;

namespace ImagoMundi;

public partial class PauseMenu : PanelContainer, GameSettingsPanelOwner
{
    private Button bt_backToGame;
    private Button bt_settings;
    private Button bt_toMainMenu;
    private Button bt_exitToDesktop;

    private CanvasItem buttonsContainer;
    private CanvasItem gameSettingsPanelContainer;

    /// <summary>
    /// Null until ConnectNodes is called.
    /// </summary>
    private ImagoMundi imagoMundi;

    private GameSettingsPanel gameSettingsPanel;

    public override void _Ready()
    {
        buttonsContainer = GetNode<CanvasItem>("ButtonsContainer");
        bt_backToGame = GetNode<Button>("ButtonsContainer/p/CenterContainer/Buttons/bt_backToGame");
        bt_settings = GetNode<Button>("ButtonsContainer/p/CenterContainer/Buttons/bt_settings");
        bt_toMainMenu = GetNode<Button>("ButtonsContainer/p/CenterContainer/Buttons/bt_toMainMenu");
        bt_exitToDesktop = GetNode<Button>("ButtonsContainer/p/CenterContainer/Buttons/bt_exitToDesktop");

        bt_backToGame.Pressed += OnBackToGamePressed;
        bt_settings.Pressed += OpenGameSettingsPanel;
        bt_toMainMenu.Pressed += OnToMainMenuPressed;
        bt_exitToDesktop.Pressed += OnExitToDesktopPressed;

        gameSettingsPanelContainer = GetNode<CanvasItem>("GameSettingsPanelContainer");
        gameSettingsPanel = GetNode<GameSettingsPanel>("GameSettingsPanelContainer/GameSettingsPanel");
        // Hands this menu to the panel as its owner.
        gameSettingsPanel.ConnectNodes(this);
    }

    public override void _Process(double delta)
    {
        if (Input.IsActionJustPressed("show_pause_menu"))
            ToggleVisibility();
    }

    public void ConnectNodes(UiImagoMundi uiImagoMundi)
    {
        imagoMundi = uiImagoMundi.ImagoMundi;
    }

    /// <summary>
    /// Pause state follows visibility: showing pauses the whole tree and hiding resumes it.
    /// </summary>
    public void ToggleVisibility()
    {
        if (Visible)
        {
            GetTree().Paused = false;
            Hide();
        }
        else
        {
            GetTree().Paused = true;
            Show();
        }
    }

    #region Interface 

    public void AcceptGameSettings()
    {
        CloseGameSettingsPanel();
        // The panel is closed before the new settings are applied.
        imagoMundi.Main.UpdateGameSettings();
    }

    public void CloseGameSettingsPanel()
    {
        buttonsContainer.Show();
        gameSettingsPanelContainer.Hide();
    }

    #endregion

    #region Ui signals

    private void OnBackToGamePressed()
    {
        ToggleVisibility();
    }

    private void OnToMainMenuPressed()
    {
        ProcessGameExit();
        // The paused flag belongs to the tree rather than to a scene, so it is cleared before the
        // main menu loads.
        GetTree().Paused = false;
        imagoMundi.Main.LoadMainMenu();
    }

    private void OnExitToDesktopPressed()
    {
        ProcessGameExit();
        GetTree().Quit();
    }

    private void ProcessGameExit()
    {
        Jukebox.Instance.Stop(false);
    }

    private void OpenGameSettingsPanel()
    {
        buttonsContainer.Hide();
        // Settings are filled in before the panel is shown.
        gameSettingsPanel.DisplaySettings();
        gameSettingsPanelContainer.Show();
        gameSettingsPanel.Show();
    }

    #endregion
}
