/*
 * Shows the world map as a sprite whose shader warps it and adds a rhumb-line overlay, using
 * parameters read from the world's PadronRealData. It also places decor sprites and passes the
 * world to its settlement, target, info and UI child nodes. ConnectNodes has to run before
 * LoadMundi, because LoadMundi calls UpdatePadronReal at once and that reads CognitaNode. Each
 * player-in-casa event redraws the known-cells texture. GetDisPos inverts the shader's warp on
 * each axis separately, so world positions can be placed on the warped map.
 */
using System;
using System.Collections.Generic;
using Godot;
using GodotUtils;
using HexTerra;
using MechanicaMundi;
using OmResources;
using Utils;

namespace ImagoMundi;

public partial class PadronReal : Node2D
{

    PadronRealData Data;
    Terra Terra;
    Mundi Mundi;
    Player Player;
    CognitaNode CognitaNode;

    Sprite2D PrMap;
    ShaderMaterial Mat;
    PrSettlLayer PrSettlLayer;
    public PrInfo PrInfo;
    public TargetsLayer TargetsLayer;
    public UiPadronReal UiPadronReal;
    public UiImagoMundi UiImagoMundi;

    Vector2 distortionCenter = Vector2.Zero;
    float distortionX = 0f;
    float distortionY = 0f;
    readonly HashSet<Sprite2D> DecorSprites = [];
    readonly HashSet<VecInt2> cognitaCells = [];

    public override void _Ready()
    {
        PrMap = GetNode<Sprite2D>("PrMap");
        Mat = (ShaderMaterial)PrMap.Material;
        PrSettlLayer = GetNode<PrSettlLayer>("PrSettlLayer");
        TargetsLayer = GetNode<TargetsLayer>("TargetsLayer");
        UiPadronReal = GetNode<UiPadronReal>("UiPadronReal");
        PrInfo = GetNode<PrInfo>("PrInfo");
    }

    /// <summary>
    /// Stores the cognita node and wires the UI, targets panel and info layer back to this node.
    /// </summary>
    public void ConnectNodes(UiImagoMundi uiImagoMundi, CognitaNode node, Tempus tempus)
    {
        UiImagoMundi = uiImagoMundi;
        CognitaNode = node;
        UiPadronReal.ConnectNodes(this, tempus);
        TargetsLayer.ConnectNodes(UiPadronReal.ContratoPnl);
        PrInfo.ConnectNodes(this);
    }

    public void LoadMundi(Mundi mundi, Texture2D tex)
    {
        Mundi = mundi;
        Terra = mundi.Terra;
        Player = mundi.Player;
        PrMap.Texture = tex;

        PrSettlLayer.LoadMundi(mundi);
        TargetsLayer.LoadMundi(mundi);
        PrInfo.LoadMundi(mundi);

        // Distortion values are copied to the shader here and are also read later by GetDisPos
        // through Data, so the warped image and the marker positions use the same numbers.
        Data = mundi.GetData().PadronRealData;
        distortionCenter = Data.DistortionCenter.ToGDVec2();
        distortionX = Data.Distortion.X;
        distortionY = Data.Distortion.Y;

        Mat.SetShaderParameter("distortion_center", distortionCenter);
        Mat.SetShaderParameter("distortion_X", distortionX);
        Mat.SetShaderParameter("distortion_Y", distortionY);

        Mat.SetShaderParameter("loxo_scale", Data.LoxoScale);
        Mat.SetShaderParameter("loxo_offset", Data.LoxoOffset.ToGDVec2());
        Mat.SetShaderParameter("loxo_brightness", Data.LoxoBrightness);

        CreateDecors(Data.Decors);

        // Subscribes before the first refresh, so the map redraws on every later casa event as
        // well as now.
        Player.OnPlayerInCasa += UpdatePadronReal;
        UpdatePadronReal();

        UiPadronReal.LoadMundi(mundi);
    }

    public void Activate(bool activate)
    {
        Visible = activate;
        UiPadronReal.Visible = activate;
    }

    /// <summary>
    /// Each decor becomes a child of PrMap, so it moves, scales and hides with the map sprite.
    /// </summary>
    private void CreateDecors(HashSet<DecorData> decors)
    {
        foreach (var data in decors)
        {
            var tex = ResPortolan.GetDecorTexture(data.DecorName);

            Sprite2D s = new()
            {
                Texture = tex,
                Position = data.Position.ToGDVec2(),
                Scale = GFabrica.GetRelativeScaleX(tex, data.Scale)
            };
            DecorSprites.Add(s);
            PrMap.AddChild(s);
        }
    }

    /// <summary>
    /// Builds the set of the nation's known cells minus those in cognitaCells, asks CognitaNode for
    /// a texture of that set and hands it to the shader, then refreshes the settlement markers.
    /// </summary>
    async void UpdatePadronReal()
    {
        HashSet<VecInt2> set = [];
        foreach (var e in Player.Nation.Casa.CognitaCells)
        {
            set.Add(e);
        }

        set.ExceptWith(cognitaCells);
        var tex = await CognitaNode.GetPadronRealCognitaTextureAsync(set);
        Mat.SetShaderParameter("cognita_tex", tex);

        PrSettlLayer.UpdateCognita(Player.Nation.Casa.Settlements);
    }

    /// <summary>
    /// Works in unit coordinates: the world position is divided by the map size, each axis is
    /// inverted against its own center and strength, and the result is scaled back.
    /// </summary>
    public Vector2 GetDisPos(System.Numerics.Vector2 pos)
    {
        float unitPosX = pos.X / Terra.MapSize.X;
        float unitPosY = pos.Y / Terra.MapSize.Y;

        float dX = CalcInverseShaders(unitPosX, Data.DistortionCenter.X, Data.Distortion.X);
        float dY = CalcInverseShaders(unitPosY, Data.DistortionCenter.Y, Data.Distortion.Y);

        return new Vector2(dX * Terra.MapSize.X, dY * Terra.MapSize.Y);
    }

    /// <summary>
    /// Bisection on [0,1] to find y with Function(y)=x, which assumes Function rises over that
    /// range; 20 halvings narrow the bracket to about 9.5e-7, and it stops early once the error is
    /// under 1e-6.
    /// </summary>
    public static float CalcInverseShaders(float x, float a, float b)
    {
        float min = 0f;
        float max = 1f;
        for (int i = 0; i < 20; i++)
        {
            float mid = (min + max) * 0.5f;
            float val = Function(mid, a, b);
            if (MathF.Abs(val - x) < 1e-6f) return mid;
            if (val < x) min = mid;
            else max = mid;
        }
        return (min + max) * 0.5f;
    }

    /// <summary>
    /// The shift is zero within 0.1 of the center a and reaches full strength beyond 0.2; for
    /// example, with a=0.5, b=0.02 and y=0.125, factor is 1 and sin(π/2)=1, so the result is 0.105.
    /// </summary>
    static float Function(float y, float a, float b)
    {
        float factor = MathF.Abs(y - a);
        factor = MathUtils.SmoothStep(0.1f, 0.2f, factor);
        return y - factor * b * Mathf.Sin(4f * Mathf.Pi * y);
    }

}
