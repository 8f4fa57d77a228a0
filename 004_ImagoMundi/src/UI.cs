/*
 * Runs the start menu layer: its buttons open the campaign picker for a new or saved game, open
 * the settings panel, or quit the tree. A chosen path goes to the parent Main node's LoadGame. For
 * a new game it first passes through NewGameStartNode, whose closing callback starts the load with
 * the new-game flag set. Settings open by raising the background's z-index and showing the panel,
 * and closing lowers it again.
 */
using Godot;
using OmResources;


namespace ImagoMundi
{
    public partial class UI : CanvasLayer, GameSettingsPanelOwner
    {
        private ImagoMundi _MundiImago;
        private Main main;

        [Export]
        private TextureRect TextureRectBackground {get; set;}
        
        [Export]
        private GameSettingsPanel GameSettingsPanel {get; set;}

        // Menu
        [Export]
        private SelectCampaignMenu SelectCampaignMenu {get; set;}

        [Export]
        private NewGameStartNode NewGameStartNode {get; set;}

        [Export]
        private VBoxContainer StartMenu {get; set;}

        [Export]
        private TextureButton ButtonNewGame {get; set;}

        [Export]
        private TextureButton ButtonLoadGame {get; set;}

        [Export]
        private TextureButton ButtonSettings {get; set;}

        [Export]
        private TextureButton ButtonExit {get; set;}
        
        public override void _Ready()
        {
            // Assumes this layer is a direct child of a Main node, since every load is forwarded
            // there.
            main = GetNode<Main>("..");

            NewGameStartNode.Hide();

            // New games go through PreLoadNewGame so the start sequence runs first, while saved
            // games load at once with new_game false.
            ButtonNewGame.Pressed += ()=>SelectCampaignMenu.Activate(LoadFileTypes.NewGame, (path) => {PreLoadNewGame(path);});
            ButtonLoadGame.Pressed += ()=>SelectCampaignMenu.Activate(LoadFileTypes.SavedGame, (path) => {LoadGame(path);});
            ButtonSettings.Pressed += OpenGameSettingsPanel;
            ButtonExit.Pressed += ()=>GetTree().Quit();

            // Registers this layer as the panel's owner before hiding it.
            GameSettingsPanel.ConnectNodes(this);
            GameSettingsPanel.Hide();
        }
        
        public void SetDefault()
        {
            Activate(true);
        }

        public void Activate(bool activate)
        {
            Visible = activate;
        }

        private void PreLoadNewGame(string mundiDataPath)
        {
            // The load waits in the closing callback, so it runs only when the start node closes,
            // with new_game true.
            NewGameStartNode.ClosingCallback = ()=>LoadGame(mundiDataPath, true);

            NewGameStartNode.StartGame();
        }

        public enum LoadFileTypes {NewGame, SavedGame};

        public void LoadGame(string mundiDataPath, bool new_game = false)
        {
            main.LoadGame(mundiDataPath, new_game);
        }

        public void OpenGameSettingsPanel()
        {
            TextureRectBackground.Show();
            // Z index 2 puts the background above siblings at the default 0.
            TextureRectBackground.ZIndex = 2;

            GameSettingsPanel.DisplaySettings();
            GameSettingsPanel.Show();
        }

        public void AcceptGameSettings()
        {
            // The panel has already set the global settings; in the main menu no world is loaded
            // to take them, so accepting only closes the panel.
            CloseGameSettingsPanel();
        }

        public void CloseGameSettingsPanel()
        {
            // Only the z-index is reset, so the background stays shown after the panel closes.
            TextureRectBackground.ZIndex = 0;
            GameSettingsPanel.Hide();
        }
    }
}
