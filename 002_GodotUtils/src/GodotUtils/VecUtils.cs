/*
 * Extension methods that convert between Godot vectors and VecInt2 or System.Numerics.Vector2.
 */
using Godot;
using Utils;
using System.Numerics;

namespace GodotUtils
{
    public static class VecUtils
    {
        public static Godot.Vector2 ToGDVec2(this VecInt2 vec)
        {
            return new Godot.Vector2(vec.X, vec.Y);

        }
        public static Godot.Vector2 ToGDVec2(this System.Numerics.Vector2 vec)
        {
            return new Godot.Vector2(vec.X, vec.Y);

        }
        public static Godot.Vector2I ToGDVec2I(this VecInt2 vec)
        {
            return new Godot.Vector2I(vec.X, vec.Y);

        }
        public static Godot.Vector2I ToGDVec2I(this System.Numerics.Vector2 vec)
        {
            // The int casts truncate toward zero: (2.9, -1.7) becomes (2, -1).
            return new Godot.Vector2I((int)vec.X, (int)vec.Y);

        }
        public static System.Numerics.Vector2 FromGDVec2(this Godot.Vector2 vec)
        {
            return new System.Numerics.Vector2(vec.X, vec.Y);
        }
    }
}
