/*
 * Static helpers that read Godot input events, covering button presses, modifier keys and wheel
 * direction, and pick the closest sprite or point to a mouse position. The button and wheel checks
 * require IsPressed, so release events return false. The nearest-item searches accept only
 * candidates within a radius, start from a distance of 100000, and report no match as null or
 * Vector2.Inf.
 */
using Godot;
using System.Collections.Generic;

namespace GodotUtils
{
    public static class MouseInp
    {
        /// <summary>
        /// True only for a pressed left mouse button; other events, including non-mouse events,
        /// give false.
        /// </summary>
        public static bool LeftClick(InputEvent _event)
        {
            if(_event is InputEventMouseButton mouseEvent)
            {
                if(mouseEvent.IsPressed() && mouseEvent.ButtonIndex == MouseButton.Left)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool RightClick(InputEvent _event)
        {
            if(_event is InputEventMouseButton mouseEvent )
            {
                if(mouseEvent.IsPressed() && mouseEvent.ButtonIndex == MouseButton.Right)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool ShiftPressed(InputEvent _event)
        {
            // Events without modifiers, such as joypad or touch events, report false.
            return _event is InputEventWithModifiers modEvent && modEvent.ShiftPressed;
        }
        public static bool ControlPressed(InputEvent _event)
        {
            return _event is InputEventWithModifiers modEvent && modEvent.CtrlPressed;
        }
        public static bool AltPressed(InputEvent _event)
        {
            return _event is InputEventWithModifiers modEvent && modEvent.AltPressed;
        }
        /// <summary>
        /// Returns "WheelUp" or "WheelDown" for a pressed wheel event and an empty string
        /// otherwise, so callers compare against these strings.
        /// </summary>
        public static string GetMouseWheel(InputEvent _event)
        {
            if (_event is InputEventMouseButton mouseEvent)
            {
                if (mouseEvent.IsPressed())
                {
                    if (mouseEvent.ButtonIndex == MouseButton.WheelUp)
                    {
                        return "WheelUp";
                    }
                    else if (mouseEvent.ButtonIndex == MouseButton.WheelDown)
                    {
                        return "WheelDown";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Each sprite's hit radius is half its texture width times its X scale; a 64-pixel texture
        /// at scale 2 gives a radius of 64. mousePos must be in the same space as sprite.Position,
        /// and every sprite needs a Texture.
        /// </summary>
        public static Sprite2D GetNearestSprite(Vector2 mousePos, HashSet<Sprite2D> sprites)
        {
            Sprite2D nearestSprite = null;
            float nearestDistance = 100000;
            foreach (var sprite in sprites)
            {
                float radius = 0.5f * sprite.Texture.GetWidth() * sprite.Scale.X;
                float distance = mousePos.DistanceTo(sprite.Position);
                // Both comparisons are strict, so on a tie the sprite met first wins, and HashSet
                // enumeration order is not defined.
                if (distance < radius && distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestSprite = sprite;
                }
            }
            return nearestSprite;
        }
        /// <summary>
        /// Same radius test over every cell of the grid, so each element must be a non-null sprite
        /// with a Texture.
        /// </summary>
        public static Sprite2D GetNearestSprite(Vector2 mousePos, Sprite2D[,] sprites)
        {
            Sprite2D nearestSprite = null;
            float nearestDistance = 100000;
            for (int i = 0; i < sprites.GetLength(0); i++)
            {
                for (int j = 0; j < sprites.GetLength(1); j++)
                {
                    float radius = 0.5f * sprites[i, j].Texture.GetWidth() * sprites[i, j].Scale.X;
                    float distance = mousePos.DistanceTo(sprites[i, j].Position);
                    if (distance < radius && distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearestSprite = sprites[i, j];
                    }
                }
            }
            return nearestSprite;
        }

        /// <summary>
        /// Returns Vector2.Inf when no point is closer than radius. For example, with radius 10 and
        /// points at distances 4 and 7, the point at 4 is returned.
        /// </summary>
        public static Vector2 GetNearestPointInRadius(Vector2 mousePos, HashSet<Vector2> points, float radius)
        {
            Vector2 nearestPoint = Vector2.Inf;
            float nearestDistance = 100000;
            foreach (var point in points)
            {
                float distance = mousePos.DistanceTo(point);
                if (distance < radius && distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestPoint = point;
                }
            }
            return nearestPoint;
        }
    }
}
