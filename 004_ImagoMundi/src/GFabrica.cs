/*
 * Builds Godot nodes for winds, terrain, fleets and settlements from game data, using static
 * methods that share state set up in advance. LoadScenes fills the packed scenes that the fleet
 * and settlement builders instantiate. InitMundi stores the world, the time source, the view and
 * the cell size that every scale helper reads. Until InitMundi runs, CellSize stays Vector2.One.
 * Sprites are sized as a fraction of one cell, so art of any resolution lands at the same map
 * size. Fleet creation parents the new node itself, while the other builders return unparented
 * nodes for the caller to add.
 */
using MechanicaMundi;
using Godot;
using OmResources;
using Utils;
using HexTerra;
using GodotUtils;
namespace ImagoMundi;

// create scenes with data
internal static class GFabrica{

    static Mundi Mundi;
    static Tempus Tempus;
    static ImagoMundi ImagoMundi;
    static PackedScene PortolanSettl_scene;
    static PackedScene LocusSettl_scene;
    static PackedScene LocusBay_scene;
    static PackedScene LocusFleet_scene;
    static PackedScene LocusSquad_scene;
    static PackedScene PortolanFleet_scene;

    /// <summary>
    /// Default of one unit per cell, replaced by the map's real cell size in InitMundi.
    /// </summary>
    static Vector2 CellSize = Vector2.One;

    public static void LoadScenes(){
        PortolanSettl_scene = GD.Load<PackedScene>("res://scenes/portolan_settl.tscn");
        LocusSettl_scene = GD.Load<PackedScene>("res://scenes/locus_settl.tscn");
        LocusFleet_scene = GD.Load<PackedScene>("res://scenes/ship3Din2D.tscn");
        PortolanFleet_scene = GD.Load<PackedScene>("res://scenes/portolan_fleet.tscn");
    }

    public static void InitMundi(Mundi mundi, Tempus tempus, ImagoMundi imagoMundi){
        Mundi = mundi;
        CellSize = mundi.Terra.CellSize.ToGDVec2();
        Tempus = tempus;
        ImagoMundi = imagoMundi;
    }

    //*** create portolan wind sprite ***//
    public static Sprite2D CreatePortolanWindSprite(Wind wind, Vector2 pos){
        var texture = ResPortolan.GetWindTexture(wind.WindType);
        // The arrow is scaled so its width is 0.2 of a cell; for example, 64-unit cells and a
        // 128-pixel texture give 0.2 * 64 / 128 = 0.1.
        var scale = GetRelativeScaleX(texture, 0.2f);
        var color = GColors.GetWindColor(wind.WindType);
        // Half transparent so the terrain beneath stays visible.
        color.A = 0.5f;
        return new Sprite2D(){
            Texture = texture,
            Position = pos,
            Scale = scale,
            Modulate = color,
            RotationDegrees = wind.Course
        };
    }

    //*** relative scales ***//
    public static Vector2 GetRelativeScaleX(Texture2D texture, float relative_scale){
        // Uniform scale: the drawn width becomes relative_scale times the cell width, whatever the
        // texture resolution.
        return relative_scale * Vector2.One * CellSize.X / texture.GetWidth();
    }

    public static Vector2 GetRelativeScaleY(Texture2D texture, float relative_scale){
        // Also uniform, but it fits the texture's height to relative_scale times the cell width,
        // not the cell height.
        return relative_scale * Vector2.One * CellSize.X / texture.GetHeight();
    }

    public static Vector2 GetRelativeScaleXY(this Texture2D texture, float relative_scale){
        // Unlike the two helpers above, each axis is scaled separately, so the texture stretches
        // to relative_scale of both cell width and cell height and its aspect ratio is not kept.
        Vector2 cell_scale = new(CellSize.X / texture.GetWidth(), CellSize.Y / texture.GetHeight());
        return relative_scale * cell_scale;
    }

    //*** locus terrain sprites ***//
    public static Sprite2D CreateLocusTerrainSprite(TerrainSpriteData data){
        var texture = ResTerra.GetLocusTerrainSprite(data.Terrain, data.TextureName);
        return new Sprite2D {
            Texture = texture,
            Position = data.Position.ToGDVec2(),
            Scale = GetRelativeScaleX(texture, data.Scale),
        };
    }

    public static Sprite2D CreateLocusFogTerrainSprite(TerrainSpriteData data){
        Texture2D texture = null;
        // Only hills and hill peaks have fog variants; any other terrain yields null, which
        // callers have to check.
        if(data.Terrain == Terrains.Hills) texture = ResTerra.GetFogMountainSprite(data.TextureName);
        else if(data.Terrain == Terrains.Hill_Peaks) texture = ResTerra.GetFogPeakSprite(data.TextureName);
        // ZIndex 3 draws the fog relief above siblings left at the default z-index of 0.
        if(texture is not null) return new Sprite2D{
            Texture = texture,
            Position = data.Position.ToGDVec2(),
            Scale = GetRelativeScaleX(texture, data.Scale),
            ZIndex = 3
        };
        else return null;
    }

//*** create locus fleet ***//
    public static LocusFleet CreateLocusFleet(Fleet fleet){

        var ship3d = CreateShip3D(fleet);
        ship3d.SetNationFlags(fleet.NationName);

        // Relies on LoadScenes having run; otherwise LocusFleet_scene is null.
        var locus_fleet = (LocusFleet)LocusFleet_scene.Instantiate();
        // The fleet is added to the units layer before Init, so Init runs on a node that is
        // already inside the scene tree.
        ImagoMundi.Locus.LocusUnitsLayer.AddChild(locus_fleet);
        locus_fleet.Init(Mundi.Terra, ImagoMundi, fleet, ship3d, Mundi.Terra.CellSize.X);

        return locus_fleet;
    }

    static AShip3D CreateShip3D(Fleet fleet){
        var ship = (SantaMaria)ResShips3D.SantaMaria_scene.Instantiate();
        // The fleet course is applied negated, as rotation about the vertical Y axis.
        ship.RotationDegrees = new Vector3(0, -fleet.Course, 0);
        ship.InitTypeConstruction();
        ship.InitFleet(fleet, Tempus);
        return ship;
    }

    //*** create portolan settlement ***//
    public static PortolanSettl CreatePortolanSettl(Settlement settlement, float ascale){
        var sprt = (PortolanSettl)PortolanSettl_scene.Instantiate();
        sprt.Init(settlement);
        // Scale is taken from the texture the sprite holds after Init, at ascale of the cell
        // width.
        sprt.Scale = GetRelativeScaleX(sprt.Texture, ascale);

        return sprt;
    }

    //*** create locus settlement ***//
    public static LocusSettl CreateLocusSettl(Settlement settlement){
        var sprt = (LocusSettl)LocusSettl_scene.Instantiate();
        sprt.Init(settlement, Mundi);
        return sprt;
    }

}
