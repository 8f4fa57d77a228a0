/*
 * Puts a coloured marker on the warped map for each cell found by any adelantado's voyage
 * chronicles, refreshing whenever the player is in casa. It duplicates a hidden template sprite
 * for each marker and places it with PadronReal.GetDisPos, so PadronReal.LoadMundi must have set
 * its data before the first event.
 */
using System.Collections.Generic;
using Godot;
using OmResources;
using System.Numerics;
using HexTerra;
using Utils;
using MechanicaMundi;

namespace ImagoMundi;

public partial class PrInfo : Node2D
{
    /// <summary>
    /// Coordinates that already have a marker, shared by all adelantados, so a cell marked in an
    /// earlier refresh is skipped in later ones.
    /// </summary>
    readonly HashSet<VecInt2> DiscoverySpritesCoors = [];

    Mundi Mundi;
    PadronReal PadronReal;
    Terra Terra => Mundi.Terra;
    HashSet<AAdelantado> Adelantados => Mundi.Adelantados;

    /// <summary>
    /// Template that stays hidden; markers are shown duplicates of it.
    /// </summary>
    Sprite2D sprt_discovery;

    public override void _Ready()
    {
        sprt_discovery = GetNode<Sprite2D>("sprt_discovery");
        sprt_discovery.Hide();
    }

    public void ConnectNodes(PadronReal padronReal)
    {
        PadronReal = padronReal;
    }

    public void LoadMundi(Mundi mundi)
    {
        Mundi = mundi;
        mundi.Player.OnPlayerInCasa += SgnlPlayerInCasa;
        // Scaling the template means every duplicate inherits the half-size scale.
        sprt_discovery.Scale = GFabrica.GetRelativeScaleX(sprt_discovery.Texture, 0.5f);
    }

    public void Activate(bool activate)
    {
        Visible = activate;
    }

    public void SgnlPlayerInCasa()
    {
        UpdateDiscoveries();
    }

    private void UpdateDiscoveries()
    {
        foreach (var adel in Adelantados)
        {
            foreach (var chron in adel.VoyageChronicles)
            {
                HashSet<VecInt2> newSpritesLands = [.. chron.DiscoveredLands];
                newSpritesLands.ExceptWith(DiscoverySpritesCoors);
                HashSet<VecInt2> newSpritesCoastals = [.. chron.DiscoveredCoastals];
                newSpritesCoastals.ExceptWith(DiscoverySpritesCoors);

                foreach (var e in newSpritesLands)
                {
                    AddDiscoverySprite(e, adel);
                }
                foreach (var e in newSpritesCoastals)
                {
                    AddDiscoverySprite(e, adel);
                }

            }
        }
    }

    private void AddDiscoverySprite(VecInt2 coor, AAdelantado adel)
    {
        DiscoverySpritesCoors.Add(coor);
        Sprite2D s = sprt_discovery.Duplicate() as Sprite2D;
        // Maps the cell's world-space center through the inverse warp so the marker sits on the
        // distorted texture.
        s.Position = PadronReal.GetDisPos(Terra.CellCenter(coor));
        // AdelNum picks the marker's colour from GColors.AdelantadoColors.
        s.Modulate = GColors.AdelantadoColors[adel.AdelNum];
        s.Show();
        AddChild(s);
    }

}
