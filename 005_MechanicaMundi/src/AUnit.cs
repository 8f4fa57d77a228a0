/*
 * Base for map units whose cell, position and route are stored in a UnitData object, so saved
 * state follows every change. Route edits go through methods that rebuild the data's waypoint list
 * and raise OnRouteChanged, and advancing the route also raises OnNextWayPoint. Subclasses supply
 * the time-step, hour, day and cell-change hooks.
 */
using System.Numerics;
using Utils;

namespace MechanicaMundi;

public abstract class AUnit
{
    public readonly AAdelantado Adelantado;

    public readonly Route Route = new();

    private readonly UnitData _data;

    public VecInt2 Coor
    {
        get => _data.Coor;
        set => _data.Coor = value;
    }

    public Vector2 Position
    {
        get => _data.Position;
        set => _data.Position = value;
    }
    public event Action? OnRouteChanged;
    public event Action<VecInt2>? OnNextWayPoint;
    public List<AModifier> ActiveModifiers { get; } = [];

    public HashSet<VecInt2> Neibs { get; set; } = [];

    public AUnit(UnitData unitData, AAdelantado adelantado)
    {
        Adelantado = adelantado;
        _data = unitData;
    }

    public abstract void MundiProcess(float temp, float hourFract);

    public abstract void NewHour();
    public abstract void NewDay();
    public abstract void NewCell(VecInt2 cell);
    
    #region Route

    /// <summary>
    /// Rebuilds the route from saved waypoints by asking the Cartograph for a path between each
    /// consecutive pair, starting at the current cell; for [A, B] it appends Coor→A, then A→B. It
    /// does not call UpdateRouteData, so no event fires.
    /// </summary>
    protected void LoadRoute(List<VecInt2> routeData)
    {
        if(routeData.Count == 0) return;

        VecInt2 pc = Coor;
        for(int i = 0; i < routeData.Count; i++)
        {
            VecInt2 c = routeData[i];
            Route.AddRoute(Adelantado.Cartograph.GetRoute(pc, c, this));
            pc = c;
        }
    }

    public void NewRoute(Route route)
    {
        ClearRoute();
        AddRoute(route);
        UpdateRouteData();
    }

    public void AddRoute(Route route)
    {
        Route.AddRoute(route);
        UpdateRouteData();
    }

    public void ClearRoute()
    {
        Route.Clear();
        UpdateRouteData();
    }

    public void RemoveLastRouteSector()
    {
        Route.RemoveLastSector();
        UpdateRouteData();
    }

    public VecInt2 GetStartRouteCoor() => Route.GetStartWayPoint();

    public VecInt2 ActivateNextWayPoint()
    {
        VecInt2 way = Route.ActivateNextWayPoint();
        UpdateRouteData();
        OnNextWayPoint?.Invoke(way);
        return way;
    }

    public (float dist, float time) GetRouteInfo() => Route.GetRouteInfo();

    public (float,float) GetSectorInfo(int s) => Route.GetSectorInfo(s);

    /// <summary>
    /// Keeps _data.RouteData equal to the route's base coordinates, so it must run after every
    /// change to Route.
    /// </summary>
    protected void UpdateRouteData()
    {
        _data.RouteData = Route.GetRouteBaseCoors();
        Adelantado.AddLog("AUnit. Route was updated");
        OnRouteChanged?.Invoke();
    }
    #endregion
}
