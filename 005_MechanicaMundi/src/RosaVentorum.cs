/*
 * Supplies wind from a steady wind field plus a random offset shared by all positions. The offset
 * moves linearly, hour by hour, from one random draw to the next over WindChangeInterval days, and
 * then a new draw starts. Steady winds per cell are computed on first request and cached.
 */
using System.Numerics;
using HexTerra;
using Utils;

namespace MechanicaMundi;

public class RosaVentorum
{
	private Terra _Terra;
	private readonly WindMatrix WindMatrix;
	private readonly Dictionary<VecInt2, Wind> _steadyWinds = [];
	
	private readonly Random rnd = new();

	private int gsWindChangeInterval = 0;
	
	private readonly float windForceDelta = 10f;
	private readonly float windAngleDelta = 90f;

	private float randomForce = 0f;
	private float randomForce1 = 0f;
	private float randomForce2 = 0f;

	private float randomCourse = 0f;		
	private float randomCourse1 = 0f;
	private float randomCourse2 = 0f;

	private int randomWind_factor = 0;

	public RosaVentorum(Terra terra, WindMatrixData data)
	{
		_Terra = terra;
		WindMatrix = new(data, terra.MapSize);
		StartNewWindInterval();
	}

	public void UpdateGameSettings()
	{
		gsWindChangeInterval = Gl.GameSettings.WindChangeInterval;
	}

	/// <summary>
	/// The old target becomes the start and a new target is drawn, with force in [-5, 5) and course
	/// in [-45, 45).
	/// </summary>
	private void StartNewWindInterval()
	{
		randomForce1 = randomForce2;
		randomCourse1 = randomCourse2;
		randomForce2 = (float)(rnd.NextDouble() - 0.5)*windForceDelta;
		randomCourse2 = (float)(rnd.NextDouble() - 0.5)*windAngleDelta;
	}

	public void NewHour()
	{
		UpdateRandomWind();	
	}

	private void UpdateRandomWind()
	{
		randomWind_factor++;
		// Counts hours: with an interval of 2 days, the offset is halfway at 24 and at the target
		// at 48. NewHour needs UpdateGameSettings to have set a nonzero interval, since it divides
		// by it.
		if(randomWind_factor > 24*gsWindChangeInterval)
		{
			randomWind_factor = 0;
			StartNewWindInterval();
		}

		float k = (float)randomWind_factor/(float)(24*gsWindChangeInterval);

		randomForce = MathUtils.Lerp(randomForce1, randomForce2, k);

		randomCourse = MathUtils.Lerp(randomCourse1, randomCourse2, k);
	}

	public Wind GetWind(Vector2 pos, bool randomized)
	{
		Wind wind = WindMatrix.GetSteadyWind(pos);
		if(randomized)
		{
			float course = wind.Course + randomCourse;
			if(course > 360)
				course -= 360;
			else if(course < 0)
				course += 360;
			
			wind.Course = course;
			wind.SetForce(wind.Force + randomForce);
		}
		return wind;
	}

	public Wind GetCellWind(VecInt2 coor, bool randomized)
	{
		// The cached Wind is returned as it is; a randomized call drifts a copy of it.
		Wind wind = GetSteadyWind(coor);
		if(randomized)
		{
			wind = new Wind(wind.Course, wind.Force);
			float course = wind.Course + randomCourse;
			if(course > 360)
				course -= 360;
			else if(course < 0)
				course += 360;
			
			wind.Course = course;
			wind.SetForce(wind.Force + randomForce);
		}
		return wind;
	}

	public Wind GetSteadyWind(VecInt2 coor)
	{
		// The cache is keyed by cell, and a missing wind is sampled at the cell center.
		if(_steadyWinds.TryGetValue(coor, out Wind? result))
		{
			return result;
		}
		else
		{
			Wind wind = WindMatrix.GetSteadyWind(_Terra.CellCenter(coor));
			_steadyWinds.Add(coor, wind);
			return wind;
		}
	}


}
