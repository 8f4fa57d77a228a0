/*
 * Maps the vector between two points to one of eight compass directions by its angle. The angle
 * comes from Atan2 and is turned into degrees in 0–360, with East at 0 and North at 90 when Y
 * increases. It is then looked up in a table of 45-degree sectors centred on each direction. East
 * wraps past 0, so it needs two ranges.
 */
using System.Numerics;

namespace MundiCommon;

public static class DirectionUtils
{
    /// <summary>
    /// One inclusive angle interval in degrees.
    /// </summary>
    private class DirectionAngleRange
    {
        public float FromAngle;
        public float ToAngle;
    }

    private static Dictionary<Direction, List<DirectionAngleRange>> directionData = new()
    {
        {
            Direction.East, new List<DirectionAngleRange>(2) // 2 - экономичный размер списка
            {
                new() {
                    FromAngle = 0f,
                    ToAngle = 22.5f
                },
                new()
                {
                    FromAngle = 337.5f,
                    ToAngle = 360f
                }
            }
        },
        {
            Direction.NorthEast, new List<DirectionAngleRange>()
            {
                new()
                {
                    FromAngle = 22.5f,
                    ToAngle = 67.5f
                }
            }
        },
        {
            Direction.North, new List<DirectionAngleRange>()
            {
                new()
                {
                    FromAngle = 67.5f,
                    ToAngle = 112.5f
                }
            }
        },

        {
            Direction.NorthWest, new List<DirectionAngleRange>()
            {
                new()
                {
                    FromAngle = 112.5f,
                    ToAngle = 157.5f
                }
            }
        },
        {
            Direction.West, new List<DirectionAngleRange>()
            {
                new()
                {
                    FromAngle = 157.5f,
                    ToAngle = 202.5f
                }
            }
        },
        {
            Direction.SouthWest, new List<DirectionAngleRange>()
            {
                new()
                {
                    FromAngle = 202.5f,
                    ToAngle = 247.5f
                }
            }
        },
        {
            Direction.South, new List<DirectionAngleRange>()
            {
                new()
                {
                    FromAngle = 247.5f,
                    ToAngle = 292.5f
                }
            }
        },
        {
            Direction.SouthEast, new List<DirectionAngleRange>()
            {
                new()
                {
                    FromAngle = 292.5f,
                    ToAngle = 337.5f
                }
            }
        }
    };

    /// <summary>
    /// Integer grid points are converted to floats and go through the same angle lookup.
    /// </summary>
    public static Direction GetPointsDirection(Utils.VecInt2 from, Utils.VecInt2 to)
    {
        return GetPointsDirection(new Vector2(from.X, from.Y), new Vector2(to.X, to.Y));
    }

    public static Direction GetPointsDirection(Vector2 from, Vector2 to)
    {
        Vector2 dir = to - from;
        Vector2 dirRef = new(1f, 0f);

        double angleRad =
            Math.Atan2(to.Y - from.Y, to.X - from.X);
        float angleDeg = (float)(angleRad * (180.0 / Math.PI));
        // Atan2 returns -180 to 180. Adding 360 to negatives maps, for example, -90 (straight down
        // in Y) to 270, which falls in South.
        if (angleDeg < 0) angleDeg += 360f;

        foreach (var directionRange in directionData)
        {
            foreach (var angleRange in directionRange.Value)
            {
                // Bounds are inclusive at both ends, so a boundary angle such as 22.5 lies in both
                // East and NorthEast, and whichever entry is enumerated first wins. Example: from
                // (0,0) to (2,2) the angle is 45 degrees, which gives NorthEast.
                if (angleDeg >= angleRange.FromAngle &&
                    angleDeg <= angleRange.ToAngle)
                {
                    return directionRange.Key;
                }
            }
        }

        // Returned only if no range matched the angle.
        return Direction.North;
    }
}
