using System.Numerics;
using HexTerra;
using Utils;

namespace MechanicaMundi;

/// <summary>
/// Holds the fleet polar diagram, wind and speed rules shared by pilots.
/// </summary>
public abstract class APilot
{
	protected readonly Terra Terra;
	protected readonly RosaVentorum RosaVentorum;
	public readonly Fleet Fleet;

	public abstract void Sailing(float _temp, float hourFract);
	public abstract void MoveToTargetCell(VecInt2 cell);
	public abstract void NewHour();

	public Wind Wind { get; protected set; }
	protected AutoPilot AutoPilot => Fleet.AutoPilot;


	// полярограмма флота - минимальная скорость среди кораблей для каждого угла к ветру
	public readonly float[] PolarDiagram = new float[181];
	public float MeanPolarSpeed = 4.4f;

	// коэффициент скорости для каждого положения парусов
	private readonly Dictionary<Sails, float> SailFactor = new()
	{
		{ Sails.None, 0 },
		{ Sails.Anchor, 0 },
		{ Sails.Drift, 0 },
		{ Sails.ReefSails, 0.5f },
		{ Sails.FullSails, 1 }
	};
	
	// Levention level data, degrees off headwind, from where Leventionstrasse is effective
	public int Leventik { get; private set; } = 45;
	public bool InLeventik { get; private set; } = false;


	// Velocyti (latin)
	public Vector2 Velocity { get; set; } = Vector2.Zero;
	public float Speed { get; set; } = 0;
	public float ModifierSpeedFactor { get; set; } = 1;
	// Используется для пересчета радиан из полярных координат в перемещение внутри мира
	public Vector2 MilesInPixel { get; protected set; } = Vector2.Zero;
	public bool AutopilotActive { get; private set; } = false;
	

	// constructior
	public APilot(Fleet fleet, Mundi mundi)
	{
		Terra = mundi.Terra;
		RosaVentorum = mundi.RosaVentorum;
		Fleet = fleet;
		// Needs at least one ship; Ships[0] is read directly.
		CreateFleetPolarDiagram();
		Leventik = InitLeventik();

		// Leventik starts at 45 and takes the largest ship value; its default is replaced here.
		Wind = RosaVentorum.GetWind(Fleet.Position, true); // Call for InSystem Static Game Data
	}

	// полярограмма флота по самому медленному кораблю
	private void CreateFleetPolarDiagram()
	{
		float acumulated = 0;
		// E.g. ships with 5 and 3 at an angle give 3 there; the mean is the average of the 181
		// minimums.
		for (int i = 0; i < 181; i++)
		{
			float minSpeed = Fleet.Ships[0].PolarDiagram[i];
			foreach (Ship ship in Fleet.Ships)
			{
				if (minSpeed > ship.PolarDiagram[i])
				{
					minSpeed = ship.PolarDiagram[i];
				}
			}
			PolarDiagram[i] = minSpeed;
			acumulated += minSpeed;
		}

		MeanPolarSpeed = acumulated / 181;
	}

	private int InitLeventik()
	{
		int leventik = 45;
		foreach (Ship ship in Fleet.Ships)
		{
			if (leventik < ship.Leventik)
			{
				leventik = ship.Leventik;
			}
		}
		return leventik;
	}

	/// Проверяет положение ветра относительно эскадры
	public void CheckLeventik()
	{
		// E.g. Leventik 45: a delta of 135 or more from the wind course sets InLeventik.
		if (Math.Abs(Compass.GetDeltaAngle(Wind.Course, Fleet.Course)) >= 180 - Leventik)
			InLeventik = true;
		else
			InLeventik = false;
	}

	

	protected float CalcSpeed(float course, Sails sailState)
	{
		float windDirection = Wind.Course;
		float sailingAngle = Math.Abs(Compass.GetDeltaAngle(course, windDirection));
		float windSpeedFactor = 0.5f;
		// A truncated angle of 180 is still valid; Abs makes the negative branch unreachable.
		if (!(sailingAngle < 0 || sailingAngle > 180))
			windSpeedFactor = PolarDiagram[(int)sailingAngle];

		// determine SpeedFactor from wind spped force
		float windForceFactor = Fleet.GetWindImpact(Wind.Force);

		// CalcSpeed
		return windSpeedFactor * windForceFactor * SailFactor[sailState] * ModifierSpeedFactor; // миль в час
	}

	// applied by Navigator module
	public virtual void SetCourse(float course)
	{
		// stub method, its implemented in ManualPilot
	}

	// applied by Navigator module
	public void ActivateAutopilot(bool activate) => AutopilotActive = activate;

	// наперед задана такая структура - ну извинити
	public void EnterPort(Settlement settl)
	{
		// Reset before the subclass hook so port entry always starts outside leventik.
		InLeventik = false;
		PilotEnterPort(settl);
	}

	public virtual void PilotEnterPort(Settlement settl) { }
}
