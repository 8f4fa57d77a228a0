/*
 * Renders a map view of a loaded world and relays its player actions to the rest of the program.
 * _Ready looks up the child nodes. ConnectNodes then stores the UI and time controller, which
 * Activate and the pause/play methods need. LoadMundi reads the world's images, builds the height
 * grid used by GetDepth, fills the map and fog shaders, and passes the world to each layer.
 * SetFocalUnit fans the selected unit out to every layer, and _Process feeds a focal fleet's
 * position to the fog shader each frame.
 */
using Godot;
using GodotUtils;
using HexTerra;
using MechanicaMundi;
using Utils;
using System.IO;
namespace ImagoMundi;

public partial class Locus : Node2D
{
    public LocusUnitsLayer LocusUnitsLayer { get; private set; }
    private UiImagoMundi UiImagoMundi;
    private Tempus Tempus;
    private Mundi Mundi;
    private Terra Terra;
    private Player Player;
    private AUnit focalUnit;
    private Vector2 lastCameraPos = Vector2.Zero;
    private Vector2 lastCameraZoom = Vector2.One;
    public UiLocus UiLocus;
    private Sprite2D LocusMap;
    private ShaderMaterial fogMat2;
    private Sprite2D Fog2;
    private ShaderMaterial fog2Mat;
    private TerrainLayer TerrainLayer;
    private LocusSettlLayer LocusSettlLayer;
    private ShaderMaterial locusMapMat;
    /// <summary>
    /// Filled by LoadMundi from the red channel of locus.png and indexed as [x, y]; GetDepth reads
    /// it directly.
    /// </summary>
    private float[,] HeightData;
    private Image LocusImage = new Image();

    public override void _Ready()
    {
        UiLocus = GetNode<UiLocus>("UiLocus");
        LocusMap = GetNode<Sprite2D>("LocusMap");
        locusMapMat = (ShaderMaterial)LocusMap.Material;
        Fog2 = GetNode<Sprite2D>("Fog");
        fog2Mat = (ShaderMaterial)Fog2.Material;
        LocusUnitsLayer = GetNode<LocusUnitsLayer>("LocusUnitsLayer");
        TerrainLayer = GetNode<TerrainLayer>("TerrainLayer");
        LocusSettlLayer = GetNode<LocusSettlLayer>("LocusSettlLayer");
    }

    public void ConnectNodes(UiImagoMundi ui, Tempus tempus)
    {
        UiImagoMundi = ui;
        Tempus = tempus;
        UiLocus.ConnectNodes(ui, this, tempus);
        LocusSettlLayer.ConnectNodes(tempus, LocusUnitsLayer);
    }

    // Called when the tab is activated or deactivated
    public void Activate(bool activate)
    {
        Visible = activate;
        UiLocus.Visible = activate;
        // Runs on both activation and deactivation, so ConnectNodes must have set Tempus before
        // the first call.
        Tempus.SetLocusTemp();
    }

    public void LoadMundi(Mundi mundi)
    {
        Mundi = mundi;
        Terra = mundi.Terra;
        Player = mundi.Player;
        LocusImage.Load(Path.Combine(Mundi.MundiPath, "locus.png"));
        // Heights are extracted from the image before it is turned into a texture, so both use the
        // same pixels.
        HeightData = HeightDataExtractor.ExtractHeightData(LocusImage, HeightDataExtractor.Channel.Red);

        ImageTexture locusText = ImageTexture.CreateFromImage(LocusImage);
        LocusMap.Texture = locusText;
        // The map and the fog share one texture built from locus.png.
        Fog2.Texture = locusText;

        var bgImage = new Image();
        bgImage.Load(Path.Combine(Mundi.MundiPath, "bg.png"));
        var bgText = ImageTexture.CreateFromImage(bgImage);
        locusMapMat.SetShaderParameter("paintBG", bgText);

        fog2Mat.SetShaderParameter("MapSize", Terra.MapSize.ToGDVec2());
        fog2Mat.SetShaderParameter("CellSizeX", Terra.CellSize.X);

        // TerrainLayer receives the raw images, not the textures, along with the terrain.
        TerrainLayer.LoadTerra(mundi.Terra, LocusImage, bgImage);
        LocusSettlLayer.LoadMundi(mundi);
        UiLocus.LoadMundi(mundi.Player);
    }

    public void UpdateGameSettings()
    {
        // The locus range is pushed to the fog shader here, then each layer refreshes its own
        // settings.
        fog2Mat.SetShaderParameter("locus_range", Gl.GameSettings.LocusRange);
        LocusSettlLayer.UpdateGameSettings();
        TerrainLayer.UpdateGameSettings();
        LocusUnitsLayer.UpdateGameSettings();
    }

    void LoadLocusShaderParams(LocusShaderParams locusShaderParams)
    {
        float distortion_amplitude = locusShaderParams.DistortionAmplitude;
        float distortion_grain = locusShaderParams.DistortionGrain;
        float shore_frequency = locusShaderParams.ShoreFrequency;

        // Copies the three tuning values from the parameter object into the map shader under
        // matching uniform names.
        locusMapMat.SetShaderParameter("distortion_amplitude", distortion_amplitude);
        locusMapMat.SetShaderParameter("distortion_grain", distortion_grain);
        locusMapMat.SetShaderParameter("shore_frequency", shore_frequency);
    }

    public void SetFocalUnit(AUnit unit)
    {
        focalUnit = unit;
        LocusUnitsLayer.SetFocalUnit(unit);
        LocusSettlLayer.SetFocalUnit(unit);
        TerrainLayer.SetFocalUnit(unit);
        UiLocus.SetFocalUnit(unit);
    }

    public void UpdateCognita(Texture2D tex)
    {
        fog2Mat.SetShaderParameter("cognita_tex", tex);
    }

    /// <summary>
    /// Converts a map position to depth by flipping the height around 0.5: height 0.2 gives 0.3,
    /// and height 0.8 gives -0.3.
    /// </summary>
    public float GetDepth(Vector2 pos)
    {
        float depth = 0.0f;
        // Truncation rounds toward zero, so (10.7, 3.2) reads cell (10, 3), and coordinates just
        // below zero also land on row or column 0.
        Vector2I ipos = new Vector2I((int)pos.X, (int)pos.Y);
        if (ipos.X >= 0 && ipos.X < Terra.MapSize.X && ipos.Y >= 0 && ipos.Y < Terra.MapSize.Y)
        {
            float val = HeightData[ipos.X, ipos.Y];
            depth = 0.5f - val;
        }

        // Positions outside the map return 0, the same result as a cell whose height is exactly
        // 0.5.
        return depth;
    }

    public void FleetOnShallow()
    {
        UiImagoMundi.FleetOnShallow();

    }

    public void NextCoastalSelected()
    {
        UiImagoMundi.NextCoastalSelected();
    }

    //************************* interface methods **********************

    public void SetPause(bool pause)
    {
        Tempus.SetPause(pause);
    }

    public void PlayDisable(bool disable)
    {
        Tempus.PlayDisable(disable);
    }
    public void AdjustTemp(Fleet fleet)
    {
        _ = fleet.Speed;
    }

    public override void _Process(double delta)
    {
        if (focalUnit is Fleet fleet)
        {
            Vector2 pos = fleet.Position.ToGDVec2();
            // The fog shader receives the fleet position every frame while the focal unit is a
            // fleet; other unit kinds leave the last value in place.
            fog2Mat.SetShaderParameter("focal_unit_pos", pos);
            AdjustTemp(fleet);
        }
    }
}
