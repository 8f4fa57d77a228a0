/*
 * Interactive route ruler for the map. With the tool active, the first left click fixes a start
 * cell, and each later click asks the player's cartograph for a route from the current end to the
 * clicked cell. Routes arrive through the AddSector callback and are appended to one Route. The
 * whole drawing is then rebuilt, with a marker at each sector end and a label showing running time
 * and distance. Hovering over the last marker switches to delete mode, where a click drops the
 * last sector. Elsewhere, a click is accepted only on cells that CheckForbidden allows for the
 * focal unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Godot;
using Godot.Bridge;
using GodotUtils;
using HexTerra;
using MechanicaMundi;
using Utils;

namespace ImagoMundi;

public partial class RuleTool : Node2D{
    private readonly Route RuleRoute = new();
    /// <summary>
    /// VecInt2.None marks that no start cell has been chosen yet.
    /// </summary>
    private VecInt2 StartCoor = VecInt2.None;
    private readonly List<Sprite2D> RouteSprites = [];
    private readonly List<Label> InfoLabels = [];

    private Terra Terra;
    private Player Player;
    private Cartograph Cartograph;
    private AUnit _focalUnit;

    private Sprite2D cursor_sprt;
    private Line2D line_rule;
    private Label lb_info;

    /// <summary>
    /// Reset to half a cell width in LoadMundi; the 8 only applies until then.
    /// </summary>
    private float lastRoutePointSelectRadius = 8;
    private bool toolActive;
    private bool delMode;
    private bool forbidden;

    public override void _Ready(){
        cursor_sprt = GetNode<Sprite2D>("cursor_sprt");
        line_rule = GetNode<Line2D>("line_rule");
        lb_info = GetNode<Label>("lb_info");
        line_rule.Hide();
        cursor_sprt.Hide();
        lb_info.Hide();
    }

    public void LoadMundi(Mundi mundi){
        Terra = mundi.Terra;
        Player = mundi.Player;
        Cartograph = Player.Cartograph;
        lastRoutePointSelectRadius = Terra.CellSize.X / 2;
    }

    /// <summary>
    /// Deactivating hides only the cursor and stops input handling; the node and any drawn route
    /// stay visible until ShowRoute hides them.
    /// </summary>
    public void Activate(bool activate){
        if(activate) Visible = true;
        toolActive = activate;
        cursor_sprt.Visible = activate;
    }

    public void ShowRoute(bool show){
        foreach(var sprt in RouteSprites) sprt.Visible = show;
        line_rule.Visible = show;
    }

    public void SetFocalUnit(AUnit unit){
        _focalUnit = unit;
    }

    public void AddRoutePoint(System.Numerics.Vector2 point){
        VecInt2 coor = Terra.CoorFromPoint(point);
        if(StartCoor == VecInt2.None){
            StartCoor = coor;
            AddRouteSprite(Terra.CellCenter(StartCoor).ToGDVec2());
        }
        else{
            // Each new sector starts where the route built so far ends, so sectors chain end to
            // end.
            var start_coor = StartCoor;
            if(!RuleRoute.IsEmpty) start_coor = RuleRoute.GetEndCoor();
            // The route is delivered later through AddSector rather than returned, so a click made
            // before it arrives still chains from the older end.
            Cartograph.GetDeferredRoute(start_coor, coor, _focalUnit, AddSector);
        }
    }

    public void AddSector(Route route){
        RuleRoute.AddRoute(route);
        DisplayRoute();
    }

    private void DisplayRoute(){
        // Everything is redrawn from scratch, which also removes the lone start marker placed by
        // AddRoutePoint; an empty route leaves nothing drawn.
        ClearRouteSprites();
        line_rule.Hide();

        if(RuleRoute.IsEmpty) return;

        line_rule.Show();
        line_rule.AddPoint(Terra.CellCenter(StartCoor).ToGDVec2());
        AddRouteSprite(Terra.CellCenter(StartCoor).ToGDVec2());
        float total_distance = 0, total_time = 0;
        for(int i = 0; i < RuleRoute.SectorsCount; i++){
            var points = RuleRoute.GetSectorPoints(i);

            //draw route points
            for(int p = 0; p < points.Count; p++){
                var point = Terra.CellCenter(points[p].Coor).ToGDVec2();
                line_rule.AddPoint(point);
            }
            // draw info lbels
            var end_pos = Terra.CellCenter(RuleRoute.GetSectorEndCoor(i)).ToGDVec2();
            (float distance, float time) = RuleRoute.GetSectorInfo(i);
            // Labels show running totals: sectors of (10 ml, 2 d) and (6 ml, 1.5 d) give labels
            // reading "2.0d; (10.0ml)" and "3.5d; (16.0ml)".
            total_distance += distance;
            total_time += time;
            AddInfoLabel(total_distance, total_time, end_pos);
            AddRouteSprite(Terra.CellCenter(RuleRoute.GetSectorEndCoor(i)).ToGDVec2());
        }
    }

    private void AddRouteSprite(Vector2 pos){
        // Markers are copies of the cursor sprite, so colour and visibility are reset, because the
        // cursor may be red or hidden at that moment.
        var sprt = (Sprite2D)cursor_sprt.Duplicate();
        sprt.Position = pos;
        sprt.Modulate = Colors.White;
        sprt.Show();
        AddChild(sprt);
        RouteSprites.Add(sprt);
    }

    private void AddInfoLabel(float distance, float time, Vector2 pos){
        var label = (Label)lb_info.Duplicate();
        label.Show();
        label.Text = $"{time:F1}d; ({distance:F1}ml)";
        label.Position = pos;
        AddChild(label);
        InfoLabels.Add(label);
    }

    private void ClearRouteSprites(){
        line_rule.ClearPoints();
        line_rule.Hide();
        // QueueFree deletes the nodes at frame end; the lists are cleared now so the old nodes are
        // no longer tracked.
        foreach(var sprt in RouteSprites) sprt.QueueFree();
        RouteSprites.Clear();
        foreach(var label in InfoLabels) label.QueueFree();
        InfoLabels.Clear();
    }

    public override void _UnhandledInput(InputEvent @event){
        if(toolActive){
            if(@event is InputEventMouseMotion){
                Vector2 pos = GetGlobalMousePosition();
                cursor_sprt.Position = pos;

                // Delete-mode detection runs first. In delete mode CheckForbidden is skipped, so
                // the forbidden flag set by CheckLastPoint stays on and a click cannot add a
                // point.
                CheckLastPoint(pos);
                if(!delMode) CheckForbidden(pos);

            }

            // delMode and forbidden keep their values from the last mouse motion, so a click is
            // judged by where the pointer last moved.
            if(delMode){
                // check last point deletion
                if(MouseInp.LeftClick(@event)){
                    RuleRoute.RemoveLastSector();
                    // Once the last sector is gone, the start cell is cleared too, so the next
                    // click begins a new route.
                    if(RuleRoute.IsEmpty) StartCoor = VecInt2.None;
                    DisplayRoute();
                    return;
                }
            } 
            else if(!forbidden && MouseInp.LeftClick(@event)){
                var point = GetGlobalMousePosition().FromGDVec2();
                if(Terra.IsPointInMap(point))
                    AddRoutePoint(point);
            }
        }
    }

    private void CheckLastPoint(Vector2 pos){
        delMode = false;
        if(RouteSprites.Count > 0){
            var diff = RouteSprites.Last().Position - pos;
            // The hit test is a square of side twice the radius around the last marker; for
            // example, with 32-unit cells the pointer must be within 16 units on both axes.
            if(Math.Abs(diff.X) < lastRoutePointSelectRadius && Math.Abs(diff.Y) < lastRoutePointSelectRadius){
                RouteSprites.Last().Modulate = Colors.Red;
                cursor_sprt.Hide();
                forbidden = true;
                delMode = true;
            }else RouteSprites.Last().Modulate = Colors.White;
        }
    }

    private void CheckForbidden(Vector2 pos){
        // Starts as forbidden and red, and only the Fleet case below can lift it; off-map
        // positions and any other focal unit, including none, leave every cell forbidden.
        cursor_sprt.Show();
        cursor_sprt.Modulate = Colors.Red;
        forbidden = true;
        var coor = Terra.CoorFromPoint(pos.FromGDVec2());
        if(coor == VecInt2.None) return;  // out of the terra map

        if(_focalUnit is Fleet){
            // A fleet may target sea cells, or cells that are neither charted as known nor horizon
            // shore.
            if(Terra.IsSeaRegion(coor) || (!Cartograph.IsCognita(coor) && !Cartograph.IsHorizonShore(coor))){
                forbidden = false;
                cursor_sprt.Modulate = Colors.Green;
            }
        }
    }
}
