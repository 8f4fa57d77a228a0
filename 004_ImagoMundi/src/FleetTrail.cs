/*
 * Draws a trail behind a fleet sprite on a Line2D. About every 0.05 s it checks whether the sprite
 * has moved. If it has, it shifts the stored past positions by the opposite of the move and
 * rebuilds the line from them. The line starts with a 100-unit segment pointing along the fleet's
 * course.
 */
using Godot;
using Convert = System.Convert;
using System.Collections.Generic;
using GodotUtils;
using MechanicaMundi;

namespace ImagoMundi;

public partial class FleetTrail: Line2D
{
    private float scale = 1.0f;
    private Sprite2D? FleetSprite;
    private Fleet? _fleet;
    private readonly List<Vector2> _trailPoints = [];
    private Vector2 lastPos = Vector2.Zero;
    private Vector2 deltaV = Vector2.Zero;
    private const int MaxTrailPoints = 30;
    private double t = 0.0;
    public void InitLocusFleet(Sprite2D fleetSprite, Fleet fleet, float ascale)
    {
        this.FleetSprite = fleetSprite;
        this._fleet = fleet;
        scale = ascale;
        _trailPoints.Add(fleetSprite.Position);
        lastPos = fleetSprite.Position;
       
    }
    public void UpdateTrail()
    {
        var newPosition = FleetSprite!.Position;
        // A fleet that has not moved leaves the trail as it is.
        if (newPosition != lastPos)
        {
            var v = 100f * MechanicaMundi.Compass.VectorFromCourse(_fleet!.Course).ToGDVec2();
            // When the sprite moves from (10,10) to (12,10), deltaV is (−2,0), and every stored
            // point shifts left by 2.
            deltaV = lastPos - newPosition;
            lastPos = newPosition;
            // Trimming to 29 before the insert keeps at most 30 points. The newest point only
            // appears in the line at the next update.
            if (_trailPoints.Count >= MaxTrailPoints)
                {
                    _trailPoints.RemoveAt(_trailPoints.Count - 1);
                }
            var arr = new Vector2[_trailPoints.Count + 2];
            arr[0] = v;
            // The line starts with a segment from v back to the local origin, which shows the
            // heading.
            arr[1] = 0f * v;
            for (int i = 0; i < _trailPoints.Count; i++)
            {
                _trailPoints[i] += deltaV;
                arr[i+2] = ToLocal(_trailPoints[i]);
            }

            _trailPoints.Insert(0, newPosition);
            Points = arr;
                
             }
    }   
    public override void _Process(double delta) 
    {
        t += delta;
        if (t > 0.05)
        {
            UpdateTrail();
            // Subtracting the step keeps the leftover time, but a long frame still triggers only
            // one update.
            t-= 0.05;
        }
    }
}
