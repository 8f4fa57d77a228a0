/*
 * Immutable integer 2D vector with value equality and component-wise addition and subtraction. The
 * JsonProperty and JsonConstructor attributes let Json.NET read and write X and Y even though they
 * have no setters.
 */
using System;
using Newtonsoft.Json;

namespace Utils;
public readonly struct VecInt2
{
  [JsonProperty]
  public int X { get; }

  [JsonProperty]
  public int Y { get; }

  /// <summary>
  /// Json.NET fills this constructor from the "X" and "Y" properties because the getter-only
  /// properties cannot be assigned after construction.
  /// </summary>
  [JsonConstructor]
  public VecInt2(int x, int y)
  {
    this.X = x;
    this.Y = y;
  }

  public override string ToString() => $"({X}, {Y})";

  public override int GetHashCode()
  {
    // Multiplication binds tighter than XOR. For (1, 2), the result is 7 ^ 26 = 29.
    return X * 7 ^ Y * 13;
  }

  public override bool Equals(object obj)
  {
    // Null, or a boxed value of any other type, is not equal.
    if (obj is not VecInt2 other) return false;

    if (this.X == other.X && this.Y == other.Y)
      return true;

    return false;

  }

  public static bool operator ==(VecInt2 v1, VecInt2 v2)
  {
    if (v1.X == v2.X && v1.Y == v2.Y)
      return true;
    return false;

  }

  public static bool operator !=(VecInt2 v1, VecInt2 v2)
  {
    if (v1.X == v2.X && v1.Y == v2.Y) return false;

    return true;
  }

  public static VecInt2 operator +(VecInt2 v1, VecInt2 v2)
  {
    return new VecInt2(v1.X + v2.X, v1.Y + v2.Y);
  }

  public static VecInt2 operator -(VecInt2 v1, VecInt2 v2)
  {
    return new VecInt2(v1.X - v2.X, v1.Y - v2.Y);
  }

  public static float Distance(VecInt2 from, VecInt2 to)
  {
    // Euclidean distance. From (0,0) to (3,4), the result is sqrt(9+16) = 5.
    return (float)Math.Sqrt(Math.Pow(from.X - to.X, 2) + Math.Pow(from.Y - to.Y, 2));
  }

  /// <summary>
  /// Each access constructs a fresh value.
  /// </summary>
  public static VecInt2 UnitX { get => new VecInt2(1, 0); }
  public static VecInt2 UnitMinusX { get => new VecInt2(-1, 0); }
  public static VecInt2 UnitY { get => new VecInt2(0, 1); }
  public static VecInt2 UnitMinusY { get => new VecInt2(0, -1); }

  public static VecInt2 Zero { get => new VecInt2(0, 0); }
  public static VecInt2 One { get => new VecInt2(1, 1); }

  /// <summary>
  /// Both coordinates are int.MinValue, so None is unequal to Zero and to any vector with either
  /// coordinate different.
  /// </summary>
  [JsonIgnore]
  public static readonly VecInt2 None = new VecInt2(int.MinValue, int.MinValue);
}
