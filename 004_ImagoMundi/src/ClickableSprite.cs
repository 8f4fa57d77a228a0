/*
 * Tracks whether the mouse lies within the sprite's rectangle, refreshing IsHover on each
 * unhandled mouse-motion event.
 */
using Godot;

public partial class ClickableSprite : Sprite2D
{
    public bool IsHover;
    public override void _UnhandledInput(InputEvent @event)
    {
        if (@event is InputEventMouseMotion)
        {
            IsHover = false;
            if (GetRect().HasPoint(GetLocalMousePosition()))
            {
                IsHover = true;
            }
        }
    }
}
