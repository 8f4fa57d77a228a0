/*
 * Moves a bot fleet to a cell center on a countdown instead of tracking its position.
 * MoveToTargetCell sets the course, wind, speed and pixel velocity once and derives the time to
 * arrival. Sailing counts that time down while the autopilot is active. When it runs out, Sailing
 * stops the fleet, raises OnPointReached, puts the fleet into the target cell and tells the
 * autopilot.
 */
using System.Numerics;
using HexTerra;
using Utils;

namespace MechanicaMundi;

public class BotPilot : APilot
{
    private readonly BotAdel BotAdel;
	
    private VecInt2 NextCell = VecInt2.None;
    private float secToPoint = 0;

    public event Action? OnPointReached;

    public BotPilot(Fleet fleet, Mundi mundi) : base(fleet, mundi)
    {
        BotAdel = (BotAdel)fleet.Adelantado;
    }

    public override void NewHour()
    {
    }

    public override void MoveToTargetCell(VecInt2 cell)
    {
        NextCell = cell;
        Vector2 p = Terra.CellCenter(cell);
        MoveToPoint(p);
    }

    private void MoveToPoint(Vector2 point)
    {
        Vector2 v = point - Fleet.Position;
        Fleet.Course = Compass.CourseFromVector(v);
    
        Wind = RosaVentorum.GetCellWind(Fleet.Coor, false);
        CheckLeventik();

        Speed = CalcSpeed(Fleet.Course, Fleet.Sails);

        MilesInPixel = Terra.GetMilesInPixel(Fleet.Position);
        float v1 = MilesInPixel.X * v.X;
        float v2 = MilesInPixel.Y * v.Y;

        float dist = MathF.Sqrt(v1*v1 + v2*v2);
        // dist is in miles through MilesInPixel, so 10 miles at Speed 5 gives a wait of 2 *
        // Gl.GameHour.
        secToPoint = Gl.GameHour * dist / Speed;

        v = Vector2.Normalize(v);
        Velocity = Speed * new Vector2(v.X/MilesInPixel.X, v.Y/MilesInPixel.Y);

    }

    public override void Sailing(float temp, float hourFract)
    {
        if(!AutopilotActive) return;

        secToPoint -= temp;
        if(secToPoint <= 0.1f)
        {
            Speed = 0;
            Velocity = Vector2.Zero;
            OnPointReached?.Invoke();
            Fleet.NewCell(NextCell);
            AutoPilot.TargetPointReached();
        }
    }

    public void AddLog(string message) => BotAdel.AddLog(message); 

}
