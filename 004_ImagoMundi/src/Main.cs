/*
 * Top-level node that loads shared resources, shows the main menu and starts games. LoadGame reads
 * the mundi's JSON data, creates a new ImagoMundi from the packed scene and wires it to Tempus. It
 * then builds the Mundi and hands it to Tempus and the view. Game settings are read from the mundi
 * folder if present, written back, and applied to both Mundi and ImagoMundi. Going back to the
 * menu frees the view, switches the music and pauses Tempus.
 */
using System.IO;
using Newtonsoft.Json;
using Godot;
using Utils;
using MechanicaMundi;
using HexTerra;
using static ImagoMundi.MundiResourcesLoader;
using static Godot.GD;
using OmResources;

namespace ImagoMundi
{
    public partial class Main : Godot.Node
    {
        public override void _Ready()
        {
            // Only builds with the release feature tag go fullscreen. Other runs keep the
            // project's window mode.
            if (OS.HasFeature("release")) {
                DisplayServer.WindowSetMode(DisplayServer.WindowMode.Fullscreen);
            }
            LoadAllResources();

            // Loaded once here so that each LoadGame can create a new view instance.
            packedImagoMundi = Godot.GD.Load<PackedScene>("res://main/imago_mundi.tscn");

            Tempus = GetNode<Tempus>("Tempus");
            ImagoMundi = GetNode<ImagoMundi>("ImagoMundi");
            Ui = GetNode<UI>("UI");

            // Startup goes straight to the menu, which frees the ImagoMundi placed in the scene.
            // Every game runs on an instance made from the packed scene.
            LoadMainMenu();
        }

        public Main() { }

        public void ConnectNodes()
        {
            Tempus.ConnectNodes(ImagoMundi);
            ImagoMundi.ConnectNodes(this, Tempus);
        }

        public void LoadGame(string mundiPath, bool new_game)
        {
            string path = Path.Combine(mundiPath, "MundiData.otd");
            var json = File.ReadAllText(path);
            var mundiData = JsonUtils.Deserialize<MundiData>(json);

            // AddChild runs the new instance's _Ready, which fills its child references before
            // ConnectNodes uses them. ConnectNodes must run before LoadMundi.
            ImagoMundi = (ImagoMundi) packedImagoMundi.Instantiate();
            AddChild(ImagoMundi);
            ConnectNodes();
            LoadMundi(mundiData, new_game);

            Ui.Activate(false);
        }

        public void LoadMainMenu()
        {
            Ui.SetDefault();
            ImagoMundi.QueueFree();
            Jukebox.Instance.Stop();
            Jukebox.Instance.PlayCategory("MainMenu-Theme");
            Tempus.SetPause(true);
        }

        public void UpdateGameSettings()
        {
            // Saves the current global settings into the mundi's folder, then has the simulation
            // and the view apply them again.
            string path = Path.Combine(Mundi.MundiPath, "GameSettings.otd");
            string json = JsonUtils.Serialize(Gl.GameSettings);
            File.WriteAllText(path, json);
            Mundi.UpdateGameSettings();
            ImagoMundi.UpdateGameSettings();
        }

        public Tempus Tempus;
        public ImagoMundi ImagoMundi;
        public UI Ui;
        private Mundi Mundi;
        private PackedScene packedImagoMundi;

        private void LoadMundi(MundiData data, bool new_game)
        {
            // The mundi folder is the baked-mundi root plus the name stored in the data.
            string mundiFolder = System.IO.Path.Combine(GPaths.BakedMundos, data.MundiName);
            Mundi = new Mundi(data, mundiFolder, ImagoMundi);
            GFabrica.InitMundi(Mundi, Tempus, ImagoMundi);
            Tempus.LoadMundi(Mundi);
            ImagoMundi.LoadMundi(Mundi);
            // Saved settings, if there are any, replace the globals. UpdateGameSettings below then
            // writes them back, which creates the file on a first run, and applies them.
            if (File.Exists(System.IO.Path.Combine(mundiFolder, "GameSettings.otd")))
            {
                string json = File.ReadAllText(System.IO.Path.Combine(mundiFolder, "GameSettings.otd"));
                var mgs = JsonUtils.Deserialize<GameSettings>(json);
                Gl.UpdateGameSettings(mgs);
            }
            UpdateGameSettings();
            // The start position is set only after the settings are applied, just before the UI
            // starts the new or resumed game.
            Mundi.SetStartPosition();
            ImagoMundi.StartGame(new_game);
        }
    }
}
