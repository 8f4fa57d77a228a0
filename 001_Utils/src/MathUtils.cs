using System;
using System.Collections.Generic;
using System.Numerics;

namespace Utils;

public static class MathUtils
{
	public static float Lerp(float a, float b, float factor) => a + factor * (b - a);

	/// <summary>
	/// Blends angles in degrees along the shorter arc. Example: a=350, b=10, factor=0.5 gives diff
	/// 20, then 360, which wraps to 0.
	/// </summary>
	public static float LerpDegrees(float a, float b, float factor)
	{
		// Calculate the shortest path difference
		float diff = (b - a + 180) % 360;
		// C# % keeps the dividend's sign, so a negative remainder is moved into 0..360 before
		// centring on -180..180.
		if (diff < 0) diff += 360;
		diff -= 180;

		// Calculate weighted path
		float weightedDiff = a + factor * diff;

		// Normalize output
		// Ensure the result is between 0 and 360 (exclusive)
		if (weightedDiff < 0)
		{
			weightedDiff += 360;
		}

		return weightedDiff % 360;
	}

	/// <summary>
	/// v00 sits at (0,0), v10 at tx=1, v01 at ty=1. Example: corners 0, 10, 20, 30 with tx=ty=0.5
	/// give 5 and 25, then 15.
	/// </summary>
	public static float BilinearInterpolate(float v00, float v10, float v01, float v11, float tx, float ty)
	{
		// Interpolate along the X axis for the top and bottom rows of the square
		float elevationBottom = Lerp(v00, v10, tx);
		float elevationTop = Lerp(v01, v11, tx);

		// Interpolate along the Y axis between the two horizontal results
		return Lerp(elevationBottom, elevationTop, ty);
	}

	/// <summary>
	/// edge1 must exceed edge0. Example: edges 0 and 10 with x=5 give t=0.5, so the result is 0.5.
	/// </summary>
	public static float SmoothStep(float edge0, float edge1, float x)
	{
		// Scale, bias and saturate x to 0..1 range
		if (x < edge0) return 0f;
		if (x >= edge1) return 1f;

		// Evaluate polynomial: 3t^2 - 2t^3
		x = (x - edge0) / (edge1 - edge0);
		return x * x * (3 - 2 * x);
	}

	/// <summary>
	/// Positive angles turn counter-clockwise when Y points up.
	/// </summary>
	public static Vector2 RotateVector(this Vector2 vector, float angleInRadians)
	{
		float cos = MathF.Cos(angleInRadians);
		float sin = MathF.Sin(angleInRadians);

		return new Vector2(
			vector.X * cos - vector.Y * sin,
			vector.X * sin + vector.Y * cos
		);
	}

	public static VecInt2 GetAverageCell(HashSet<VecInt2> cells)
	{
		if (cells == null || cells.Count == 0)
			return new VecInt2(0, 0);

		int sumX = 0;
		int sumY = 0;
		foreach (var cell in cells)
		{
			sumX += cell.X;
			sumY += cell.Y;
		}
		// Integer division truncates toward zero: sums of -3 over 2 cells give -1, not -2.
		return new VecInt2(sumX / cells.Count, sumY / cells.Count);
	}

	/// <summary>
	/// Calculates the centroid and bounding box dimensions for a collection of cells.
	/// </summary>
	/// <returns>A tuple containing the average (x,y) coordinate and the (width, height) of the shape.</returns>
	public static (VecInt2 AverageCell, VecInt2 Dimensions) GetCellsArea(IEnumerable<VecInt2> cells)
	{
		if (cells == null) return (VecInt2.Zero, VecInt2.Zero);

		// Initialize boundaries to their opposite extremes
		int minX = int.MaxValue;
		int maxX = int.MinValue;
		int minY = int.MaxValue;
		int maxY = int.MinValue;

		// Sums are long so many large coordinates can be added before dividing.
		long centroidXSum = 0;
		long centroidYSum = 0;
		int count = 0;

		foreach (var cell in cells)
		{
			int cx = cell.X;
			int cy = cell.Y;

			// Accumulate for centroid
			centroidXSum += cx;
			centroidYSum += cy;
			count++;

			// Update boundaries
			if (cx < minX) minX = cx;
			if (cx > maxX) maxX = cx;
			if (cy < minY) minY = cy;
			if (cy > maxY) maxY = cy;
		}

		// Null and empty input both give zero dimensions, which no non-empty set can produce.
		if (count == 0) return (VecInt2.Zero, VecInt2.Zero);

		var averageCell = new VecInt2((int)(centroidXSum / count), (int)(centroidYSum / count));
		// The size counts cells inclusively: x=2 and x=5 give width 4, and a single cell gives
		// (1,1).
		var dimensions = new VecInt2(maxX - minX + 1, maxY - minY + 1);

		return (averageCell, dimensions);
	}
}
