/*
 * Runs the world's per-tick work. The constructor registers the Master with the world's Chronos,
 * which then forwards process, hour and day ticks here. From there they go on to the route
 * service, the wind rose and each adelantado.
 */
using System.Text.Json;

namespace MechanicaMundi;

public class Master
{
    private readonly Mundi Mundi;
    private readonly RosaVentorum RosaVentorum;
    private readonly HashSet<AAdelantado> Adelantados;

    public Master(Mundi mundi)
    {
        this.Mundi = mundi;
        RosaVentorum = mundi.RosaVentorum;
        Adelantados = mundi.Adelantados;

        // Building a Master is enough to start receiving ticks. Because InitMaster just assigns
        // the field, a second Master replaces the first.
        mundi.Chronos.InitMaster(this);
    }

    public void MundiProcess(float temp, float hourFract)
    {
        foreach (var item in Adelantados) item.MundiProcess(temp,hourFract);
    }

    public void Process() 
    {
        this.Mundi.RouteService.Process();
    }

    public void NewHour()
    {
        // The wind rose is advanced before any adelantado receives the hour tick.
        this.RosaVentorum.NewHour();
        foreach(var item in Adelantados) { item.NewHour();}
    }
    public void NewDay()
    {
        foreach (var item in Adelantados) { item.NewDay(); }
    }
}
