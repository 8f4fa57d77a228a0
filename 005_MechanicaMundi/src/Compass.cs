using System.Numerics;
using HexTerra;

namespace MechanicaMundi;

public static class Compass
{
	public const float Deg2Rad = (float)Math.PI / 180.0f; // конвертирует градусы в радианы

	/// <summary>
	/// Wraps the difference into [-180, 180], e.g. old 350, new 10 gives 20, not -340.
	/// </summary>
	public static float GetDeltaAngle(float old_angle, float new_angle)
	{
		float delta = new_angle - old_angle;
		if (delta > 180) delta -= 360;
		else if (delta < -180) delta += 360;
		return delta;
	}


	/// <summary>
	/// Course 0 points to -y (north) and 90 to +x, matching CourseFromVector.
	/// </summary>
	public static Vector2 VectorFromCourse(float course)
	{
		// course in degrees, to radians for sin,cos functions
		float rad = course * Deg2Rad;
		return new((float)Math.Sin(rad), -(float)Math.Cos(rad));
	}

	// курс считается по часовой стрелке от направления -y (север), в градусах [0, 360)
	public static float CourseFromVector(Vector2 point)
	{
		// Atan2(X, -Y) measures clockwise from -y; a negative result is wrapped, e.g. -90 becomes
		// 270.
		float course = (float)(Math.Atan2(point.X, -point.Y) * (180 / Math.PI));
		if (course < 0) course += 360;
		return course;
	}

	public static float CourseOnPoint(Fleet fleet, Vector2 point)
	{
		return CourseFromVector(point - fleet.Position);
	}

	// searches for the average angle value between two other angles
	public static float GetAverageAngle(float angle1, float angle2)
	{
		// В градусах максимально получается только 180 как разница между углами
		float edgeAngle = MathF.Abs(angle1 - angle2);
		if (edgeAngle > 180) edgeAngle = 360 - edgeAngle;

		// найти среднее арифметическое:
		float average = angle1 + angle2;
		// если углы находятся по разные стороны от точки 360->0
		if (MathF.Abs(angle1 - angle2) > 180) average += 360;

		float averageAngle = average / 2;
		averageAngle %= 360; // 1080:360=3 => 0 & 180:360=0 => 180 

		return averageAngle;
	}
}
