/*
 * Draws a compass for one fleet every frame: a course arrow and speed label, and a wind arrow with
 * a force label. _Ready resolves the child nodes, and SetFocalFleet must come after it, because it
 * writes to one of those nodes and turns on the per-frame drawing.
 */
using Godot;
using HexTerra;
using MechanicaMundi;
using System;
using System.Collections.Generic;

namespace ImagoMundi;

public partial class UiCompass : Control
{
    [Export] private Color CalmColor;
    [Export] private Color BreezeColor;
    [Export] private Color FreshColor;
    [Export] private Color StrongColor;
    [Export] private Color StormColor;

    private Fleet _fleet;
    private TextureRect base_circle;
    private TextureRect wind_arrow;
    private TextureProgressBar leventik_sector;
    private TextureRect course_arrow;
    private TextureRect target_arrow;
    private Label lb_windForse;
    private Label lb_speed;
    /// <summary>
    /// Keeps _Process from reading _fleet while it is still null, which lasts until SetFocalFleet
    /// runs.
    /// </summary>
    private bool compassActive = false;

    private readonly Dictionary<WindTypes, Color> windColors = new();

    public override void _Ready()
    {
        base_circle = GetNode<TextureRect>("base_circle");
        wind_arrow = GetNode<TextureRect>("wind_arrow");
        leventik_sector = GetNode<TextureProgressBar>("wind_arrow/leventik_sector");
        course_arrow = GetNode<TextureRect>("course_arrow");
        target_arrow = GetNode<TextureRect>("target_arrow");
        lb_windForse = GetNode<Label>("wind_arrow/lb_windForse");
        lb_speed = GetNode<Label>("lb_speed");
    }

    public void SetFocalFleet(Fleet fleet)
    {
        _fleet = fleet;
        // The sector spans twice the Leventik value; for example, 30 gives a 60-degree fill. As a
        // child of wind_arrow, it turns with the wind.
        leventik_sector.RadialFillDegrees = 2 * _fleet.Leventik;
        compassActive = true;
    }

    private void DisplaySpeed()
    {
        course_arrow.RotationDegrees = _fleet.Course;
        // Rounds to one decimal and always shows that decimal: 7.46 becomes "7.5" and 7 becomes
        // "7.0".
        lb_speed.Text = Math.Round(_fleet.Speed, 1).ToString("0.0");
    }

    private void DisplayWinds()
    {
        var wind = _fleet.Wind;
        wind_arrow.RotationDegrees = wind.Course;
        // The label is a child of wind_arrow, so this counter-rotation keeps it upright: a wind
        // course of 90 gives the label -90, for a net of 0.
        lb_windForse.RotationDegrees = -wind.Course;
        lb_windForse.Text = Math.Round(wind.Force, 1).ToString("0.0");
    }

    private void DisplayTarget()
    {
    }

    public override void _Process(double delta)
    {
        if (compassActive)
        {
            DisplaySpeed();
            DisplayWinds();
            DisplayTarget();
        }
    }
}
