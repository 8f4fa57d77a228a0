/*
 * Tracks whether the mouse pointer lies inside the sprite's own rectangle, refreshing the flag on
 * each unhandled mouse-motion event.
 */
using Godot;

public partial class ClickableSprite : Sprite2D
{
	public bool IsHover = false;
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
