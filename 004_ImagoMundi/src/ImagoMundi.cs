/*
 * Root of the in-game view. It looks up its child nodes, wires them to the shared Tempus and to
 * each other, gives each one the loaded Mundi, and relays focal-unit changes and hourly and daily
 * ticks to them. ConnectNodes and LoadMundi depend on the child references that _Ready stores, and
 * Main calls them in that order.
 */
using System.IO;
using Godot;
using MechanicaMundi;
using HexTerra;
using Utils;
using OmResources;
using GodotUtils;

namespace ImagoMundi
{
    public partial class ImagoMundi : Godot.Node, IImagoMundi
    {
        private Mundi Mundi;
        private Tempus Tempus;
        private Player Player;

        public Camera Camera;
        public UiImagoMundi UiImagoMundi { get; private set; }
        public Portolan Portolan { get; private set; }
        public PadronReal PadronReal { get; private set; }
        public Locus Locus { get; private set; }
        public Main Main { get; private set; }
        public BackgroundSounds BackgroundSounds { get; private set; }
        private CognitaNode CognitaNode;

        public override void _Ready()
        {
            // Children are found by fixed node names, so renaming a node in the scene breaks these
            // lookups. The UI starts hidden.
            Camera = GetNode<Camera>("Camera");
            Portolan = GetNode<Portolan>("Portolan");
            PadronReal = GetNode<PadronReal>("PadronReal");
            Locus = GetNode<Locus>("Locus");
            CognitaNode = GetNode<CognitaNode>("CognitaNode");
            UiImagoMundi = GetNode<UiImagoMundi>("UiImagoMundi");
            UiImagoMundi.Hide();
            BackgroundSounds = GetNode<BackgroundSounds>("BackgroundSounds");
        }

        /// <summary>
        /// Main calls this after the node enters the tree, so the child references from _Ready are
        /// already set. CognitaNode is linked to Portolan and Locus, and PadronReal is linked to
        /// CognitaNode, so they are wired together here.
        /// </summary>
        public void ConnectNodes(Main main, Tempus tempus)
        {
            Main = main;
            Locus.ConnectNodes(UiImagoMundi, tempus);
            Portolan.ConnectNodes(UiImagoMundi, tempus, Camera);
            UiImagoMundi.ConnectNodes(this, tempus);
            CognitaNode.ConnectNodes(Portolan, Locus);
            PadronReal.ConnectNodes(UiImagoMundi, CognitaNode, tempus);
        }

        public void LoadMundi(Mundi mundi)
        {
            Mundi = mundi;
            Player = mundi.Player;
            // Each focal-unit change on the player is forwarded to SgnlChangeFocalUnit.
            Player.OnFocalUnitChanged += (AUnit unit) => SgnlChangeFocalUnit(unit);
            Camera.LoadMundi(mundi);
            // The portolan image is read once from the mundi's folder, and the same texture is
            // passed to both Portolan and PadronReal.
            Texture2D portolanTexture = LoadUtils.LoadTexture(System.IO.Path.Combine(mundi.MundiPath, "portolan.png"));
            Portolan.LoadMundi(mundi, portolanTexture);
            CognitaNode.LoadMundi(mundi);
            PadronReal.LoadMundi(mundi, portolanTexture);
            Locus.LoadMundi(mundi);
            UiImagoMundi.LoadMundi(mundi);
            BackgroundSounds.LoadMundi(Player);
        }

        public void StartGame(bool new_game)
        {
            UiImagoMundi.StartGame(new_game);
        }

        /// <summary>
        /// Sends one focal-unit change to every view child, so they all follow the same unit.
        /// </summary>
        private void SgnlChangeFocalUnit(AUnit unit)
        {
            Camera.SetFocalUnit(unit);
            Portolan.SetFocalUnit(unit);
            Locus.SetFocalUnit(unit);
            CognitaNode.SetFocalUnit(unit);
            UiImagoMundi.SetFocalUnit(unit);
            BackgroundSounds.SetFocalUnit(unit);
        }

        /// <summary>
        /// Passes the Mundi stored by LoadMundi to the camera.
        /// </summary>
        public void UpdateGameSettings()
        {
            Camera.UpdateGameSettings(Mundi);
            Locus.UpdateGameSettings();
        }

        //---- Tempus ---- 

        public void NewHour()
        {
            // Tempus calls these tick handlers, because Main connects it to this node. Hourly
            // ticks go to the UI and Portolan, and daily ticks go only to Portolan.
            UiImagoMundi.NewHour();
            Portolan.NewHour();
        }

        public void NewDay()
        {
            Portolan.NewDay();
        }

        public string GetAutosaveFolder()
        {
            return GPaths.Autosaves;
        }
    }
}
