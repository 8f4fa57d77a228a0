/*
 * Shows bot fleets on the map as coloured markers with their destination and planned route.
 * LoadMundi must be called once after _Ready: it records each bot, clones the hidden template
 * sprite, target and line for its fleet, and hooks the fleet's waypoint event. Each frame,
 * _Process moves the fleet sprites to their fleets' positions. Each waypoint event redraws that
 * fleet's target and route.
 */
using System.Collections.Generic;
using Godot;
using HexTerra;
using MechanicaMundi;
using GodotUtils;
using Utils;
using OmResources;

namespace ImagoMundi;

public partial class TestPortolanLayer : Node2D
{
    private Mundi? Mundi;
    private Terra? Terra;
    
    /// <summary>
    /// Bots by adelantado number, so waypoint events carrying only a number can find their fleet.
    /// </summary>
    private readonly Dictionary<int, AAdelantado> Bots = new Dictionary<int, AAdelantado>();
    private readonly Dictionary<Fleet, Sprite2D> SprFleets = new Dictionary<Fleet, Sprite2D>();
    private readonly Dictionary<Fleet, Sprite2D> SprTargets = new Dictionary<Fleet, Sprite2D>();
    private readonly Dictionary<Fleet, Line2D> LineRoutes = new Dictionary<Fleet, Line2D>();

    private Sprite2D sprt_fleet = null!;
    private Sprite2D sprt_target = null!;
    private Line2D line_route = null!;

    /// <summary>
    /// The three nodes are templates: they stay hidden and are only duplicated per fleet.
    /// </summary>
    public override void _Ready()
    {
        sprt_fleet = GetNode<Sprite2D>("sprt_fleet");
        sprt_target = GetNode<Sprite2D>("sprt_target");
        line_route = GetNode<Line2D>("line_route");
        sprt_fleet.Hide();
        line_route.Hide();
        sprt_target.Hide();
    }

    public void LoadMundi(Mundi mundi)
    {
        Mundi = mundi;
        // Terra is set before any fleet is created, since DisplayTargets and DisplayRoutes convert
        // cell coordinates through it.
        Terra = mundi.Terra;
        foreach (AAdelantado adel in mundi.Adelantados)
        {
            if (adel is BotAdel)
            {
                // Add throws on a repeated number, so loading the same bots twice fails here.
                Bots.Add(adel.AdelNum, adel);
                CreateBotFleet(adel, GColors.AdelantadoColors[adel.AdelNum]);
                // Each iteration's handler captures its own adel, so it refreshes only that bot's
                // fleet.
                adel.Fleet.OnNextWayPoint += (VecInt2 p) => { SgnlNextWayPoint(adel.AdelNum); };
            }
        }
    }

    private void CreateBotFleet(AAdelantado bot, Color color)
    {
        // Every clone is added as a child of this layer, and the dictionaries keyed by fleet keep
        // references to the clones for later updates.
        Sprite2D sprt = (Sprite2D) sprt_fleet.Duplicate();
        sprt.Position = bot.Fleet.Position.ToGDVec2();
        sprt.Modulate = color;
        sprt.Show();
        AddChild(sprt);
        SprFleets.Add(bot.Fleet, sprt);

        Sprite2D sprt_target1 = (Sprite2D) sprt_target.Duplicate();
        sprt_target1.Modulate = color;
        sprt_target1.Show();
        AddChild(sprt_target1);
        SprTargets.Add(bot.Fleet, sprt_target1);

        Line2D line = (Line2D)line_route.Duplicate();
        line.Show();
        line.Modulate = color;
        AddChild(line);
        LineRoutes.Add(bot.Fleet, line);

        DisplayTargets(bot.Fleet);
        DisplayRoutes(bot.Fleet);
    }

    private void DisplayTargets(Fleet fleet)
    {
        SprTargets[fleet].Position = Terra.CellCenter(fleet.Route.GetEndCoor()).ToGDVec2();
    }

    private void DisplayRoutes(Fleet fleet)
    {
        // Points are cleared first, so a redraw replaces the old route instead of appending to it.
        LineRoutes[fleet].ClearPoints();
        if (fleet.Route.IsEmpty) return;
        // Sector point lists are joined in order into one polyline of cell centres.
        for (int idx = 0; idx < fleet.Route.SectorsCount; idx++)
        {
            List<WayPoint> wayPoints = fleet.Route.GetSectorPoints(idx);
            for (int jdx = 0; jdx < wayPoints.Count; jdx++)
            {
                Vector2 cellCenter = Terra!.CellCenter(wayPoints[jdx].Coor).ToGDVec2();
                LineRoutes[fleet].AddPoint(cellCenter);
            }
        }
    }

    public override void _Process(double delta)
    {
        foreach (var entry in SprFleets)
        {
            // Positions are copied every frame, so the sprites follow fleet movement without any
            // event.
            entry.Value.Position = entry.Key.Position.ToGDVec2();
        }
    }

    public void NewHour()
    {
    }

    public void NewDay() {}

    public void SgnlNextWayPoint(int botNum)
    {
        Fleet fleet = Bots[botNum].Fleet;
        DisplayTargets(fleet);
        DisplayRoutes(fleet);
    }
}
