/*
 * Draws target markers on the map: olive markers for the cells the Casa offers, gray named markers
 * for cells other adelantados hold, and a green marker for the player's current contract target.
 * Each marker is a duplicate of a hidden template sprite (and label), placed at the display
 * position of a cell's center. In select mode, unhandled input turns the olive marker nearest the
 * mouse red, and a left click passes that marker's cell to the contract panel. LoadMundi must run
 * before any drawing, because it sets Terra, Player and the template scale.
 */
using Godot;
using GodotUtils;
using HexTerra;
using MechanicaMundi;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Tracing;
using System.IO;
using System.Xml.Schema;
using Utils;
using static Godot.TextServer;
using static System.IO.Path;

namespace ImagoMundi;

public partial class TargetsLayer : Node2D
{
    /// <summary>
    /// Maps each olive marker back to its cell, so a clicked sprite can be turned into a cell; its
    /// keys are also the only markers that hover and click can reach.
    /// </summary>
    readonly Dictionary<Sprite2D, VecInt2> CasaTargetSprites = [];

    readonly HashSet<Sprite2D> AdelantadoTargets = [];
    readonly HashSet<Label> AdelantadoLabels = [];

    Terra Terra;
    Player Player;

    ContratoPnl ContratoPnl;
    PadronReal PadronReal;

    Sprite2D sprt_target;
    Label lb_name;

    Sprite2D currentContratoTarget;

    public override void _Ready()
    {
        PadronReal = GetNode<PadronReal>("..");
        sprt_target = GetNode<Sprite2D>("sprt_target");
        lb_name = GetNode<Label>("lb_name");

        // The templates stay hidden; only their duplicates are shown.
        sprt_target.Hide();
        lb_name.Hide();
    }

    public void ConnectNodes(ContratoPnl contratoPnl) => ContratoPnl = contratoPnl;

    public void LoadMundi(Mundi mundi)
    {
        Terra = mundi.Terra;
        Player = mundi.Player;

        sprt_target.Scale = GFabrica.GetRelativeScaleY(sprt_target.Texture, 2.5f);
        // The label shares the sprite's scale, so each duplicated label matches its marker.
        lb_name.Scale = sprt_target.Scale;

        DisplayCurrentContratoTarget();
    }

    public void DisplayCasaTargets(Dictionary<string, VecInt2> adelantadoTargets,
        (HashSet<VecInt2> cred, HashSet<VecInt2> deb) targets)
    {
        // Clears every mark, including the current contract marker, then draws the Casa's targets
        // to pick from and the targets other adelantados already hold, with their names.
        ClearTargetsMarks();
        // Keys are sprites, not cells, so a cell in both sets gets two markers that map to the
        // same cell.
        foreach (var cell in targets.cred.Concat(targets.deb))
            CasaTargetSprites.Add(DisplayTarget(PadronReal.GetDisPos(Terra.CellCenter(cell)), Colors.Olive).sprt, cell);
        foreach (var (name, cell) in adelantadoTargets)
        {
            // An adelantado holding VecInt2.None has no target and gets no marker.
            if (cell == VecInt2.None) continue;
            var (sprt, lbl) = DisplayTarget(PadronReal.GetDisPos(Terra.CellCenter(cell)), Colors.Gray, name);
            AdelantadoTargets.Add(sprt);
            AdelantadoLabels.Add(lbl);
        }
    }

    /// <summary>
    /// Needs markers already drawn by DisplayCasaTargets; with none, no click can select anything.
    /// </summary>
    public void SelectTarget() => _selectMode = true;

    public void ContratoSigned()
    {
        // Only valid after a marker was clicked in select mode; the dictionary indexer throws if
        // _selectedSprite is null or its marker was already cleared. UiPadronReal.OnContratoSigned
        // then ends the pick.
        Player.ContratoTargetSelected(CasaTargetSprites[_selectedSprite]);
    }

    /// <summary>
    /// A signed contract, the demo one included, ends the pick: no target answers a click any more.
    /// </summary>
    public void EndTargetSelect()
    {
        _selectMode = false;
        ClearTargetsMarks();
        DisplayCurrentContratoTarget();
    }

    void TargetSelected()
    {
        _selectMode = false;
        // Select mode goes off before the panel is told, so later input is ignored.
        // _selectedSprite is kept for ContratoSigned's lookup.
        ContratoPnl.ContratoTargetSelected(CasaTargetSprites[_selectedSprite]);
    }

    bool _selectMode = false;
    Sprite2D _hoverSprite = null;
    Sprite2D _selectedSprite = null;
    public override void _UnhandledInput(InputEvent @event)
    {
        if(_selectMode)
        {
            Vector2 mousePos = GetGlobalMousePosition();
            HashSet<Sprite2D> targets = new();
            // GetNearestSprite takes a set, so the dictionary keys are copied into one.
            foreach (var sprite in CasaTargetSprites.Keys) targets.Add(sprite);
            Sprite2D newhoveredSprite = MouseInp.GetNearestSprite(mousePos, targets);
            if (newhoveredSprite is null)
            {
                // With nothing near, the old hover goes back to olive but stays in _hoverSprite.
                if (_hoverSprite != null)
                    _hoverSprite.Modulate = Colors.Olive;
            }
            else
            {
                // The previous hover goes back to olive before the new one turns red; if it is the
                // same sprite, it ends up red.
                _hoverSprite?.Modulate = Colors.Olive; 
                _hoverSprite = newhoveredSprite;
                _hoverSprite.Modulate = Colors.Red;

                if (MouseInp.LeftClick(@event))
                {
                    _selectedSprite?.Modulate = Colors.Olive;
                    _selectedSprite = _hoverSprite;
                    // Clearing the hover keeps the chosen marker red, since nothing resets it to
                    // olive later.
                    _hoverSprite = null;

                    TargetSelected();
                }
            }
        }
    }

    void ClearTargetsMarks()
    {
        foreach(var sprite in CasaTargetSprites.Keys)
            sprite.QueueFree();
        CasaTargetSprites.Clear();
        
        foreach(var sprite in AdelantadoTargets)
            sprite.QueueFree();
        AdelantadoTargets.Clear();

        foreach (var label in AdelantadoLabels)
            label.QueueFree();
        AdelantadoLabels.Clear();

        // The contract marker is freed too, so callers redraw it afterwards, as EndTargetSelect
        // does.
        currentContratoTarget?.QueueFree();
        currentContratoTarget = null;

        _selectedSprite = null; _hoverSprite = null;
    }

    (Sprite2D sprt, Label lbl) DisplayTarget(Vector2 coord, Color color, string text = "")
    {
        Sprite2D target = (Sprite2D)sprt_target.Duplicate();

        target.Position = coord;
        target.Modulate = color;
        target.Show();

        AddChild(target);

        Label lbl = null;
        if (text != "")
        {
            lbl = (Label)lb_name.Duplicate();
            // The name sits 10 units to the right of its marker.
            lbl.Position = target.Position + new Vector2(10, 0);
            lbl.Text = text;
            lbl.Show();
            AddChild(lbl);
        }

        return (target, lbl); // if no label, null
    }

    void DisplayCurrentContratoTarget()
    {
        // No green marker is drawn without a contract or for a Busqueda contract.
        if(Player.HasContrato && Player.Contrato.ContratoType != MechanicaMundi.ContratoTypes.Busqueda)
        {
            currentContratoTarget = DisplayTarget(PadronReal.GetDisPos(Terra.CellCenter(Player.Contrato.TargetCell)), Colors.Green).sprt;
        }
    }
}
