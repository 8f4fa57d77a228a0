/*
 * Steers the player's fleet continuously. Each hour, NewHour moves the fleet into a new cell once
 * its position has left the old one and fetches the next hourly wind. Each step, Sailing blends
 * the wind across the hour, turns the fleet gradually toward the requested course and recomputes
 * speed and velocity. Under autopilot it also steers toward the target cell center.
 */
using System.Numerics;
using Utils;

namespace MechanicaMundi;

public class PlayerPilot : APilot
{
	private const float TargetDistance = 3f;
	private const float TurnSpeed = 30f;

	private Vector2 TargetPoint = Vector2.Zero;

	private bool maneuvring = false;
	private float turning_phase = 0f;
	private float old_course = 0f;
	private float new_course = 0f;
	private float delta_course = 0f;
	private float maneuverTime = 0f;

	private float old_wind_course = 0f;
	private float new_wind_course = 0f;
	private float old_windForce = 0f;
	private float new_windForce = 0f;


	public PlayerPilot(Fleet fleet, Mundi mundi) : base(fleet, mundi)
	{
		Wind = RosaVentorum.GetWind(Fleet.Position, true);
		MilesInPixel = Terra.GetMilesInPixel(Fleet.Position);
	}

	public override void NewHour()
	{
		CheckNewCell();
		old_wind_course = Wind.Course;
		old_windForce = Wind.Force;
		Wind = RosaVentorum.GetWind(Fleet.Position, true);
		new_wind_course = Wind.Course;
		new_windForce = Wind.Force;
		MilesInPixel = Terra.GetMilesInPixel(Fleet.Position);
	}

	private void CheckNewCell()
	{
		VecInt2 c =  Terra.CoorFromPoint(Fleet.Position);
		if(c != Fleet.Coor)
			Fleet.NewCell(c);
	}

	public override void SetCourse(float course)
	{
		old_course = Fleet.Course;
		new_course = course;
		delta_course = Compass.GetDeltaAngle(old_course, new_course);
		// Turns run at 30 degrees per unit of time, so a 90-degree change takes 3; a zero change
		// finishes on the first positive step.
		maneuverTime = MathF.Abs(delta_course)/TurnSpeed; 
		turning_phase = 0f;
		maneuvring = true;
	}

	public override void Sailing(float _temp, float hourFract)
	{
		UpdateWind(hourFract);
		UpdateCourse(_temp);
		Speed = CalcSpeed(Fleet.Course, Fleet.Sails);
		UpdateVelocity();
		CheckLeventik();

		

		if(AutopilotActive)
			MovingToPoint();

	}

	public void UpdateWind(float hourFract)
	{
		Wind.Course = MathUtils.LerpDegrees(old_wind_course, new_wind_course, hourFract);
		Wind.SetForce(MathUtils.Lerp(old_windForce, new_windForce, hourFract));
	}

	private void UpdateCourse(float _temp)
	{
		if(maneuvring)
		{
			turning_phase += _temp/maneuverTime;
			if(turning_phase >= 1)
			{
				Fleet.Course = new_course;
				maneuvring = false;
			}
			else
			{
				// Wraps into [0, 360): starting at 10 with delta -30, phase 0.5 gives -5, which
				// becomes 355.
				float angle = old_course + delta_course*turning_phase;
				angle %= 360;
				if(angle < 0)
					angle += 360;
				Fleet.Course = angle;
			}
		}
	}

	private void UpdateVelocity()
	{
		Vector2 v = Compass.VectorFromCourse(Fleet.Course);
		float temp = MathF.Sqrt(MathF.Pow(v.X/MilesInPixel.X, 2) + MathF.Pow(v.Y/MilesInPixel.Y, 2));
		Velocity = Speed*temp*v;
	}

    public override void MoveToTargetCell(VecInt2 cell)
    {
        TargetPoint = Terra.CellCenter(cell);
    }
    
	private void MovingToPoint()
	{
		// Runs on every Sailing step, so the turn restarts from the current course each time. The
		// target counts as reached when the squared distance is under TargetDistance, which means
		// within about 1.7 units.
		SetCourse(Compass.CourseOnPoint(Fleet, TargetPoint));
		if(Vector2.DistanceSquared(Fleet.Position, TargetPoint) < TargetDistance)
			AutoPilot.TargetPointReached();

	}

    public override void PilotEnterPort(Settlement settl)
    {
		SetCourse(Compass.CourseOnPoint(Fleet, Terra.CellCenter(settl.PortCoor)));
    }

    
}
