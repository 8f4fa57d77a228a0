/*
 * Keeps the game date and passes the time ticks on. Each tick goes to the Master attached with
 * InitMaster, and the hour and day ticks also go to the IImagoMundi.
 */
using System;

namespace MechanicaMundi;

public class Chronos
{
    private readonly IImagoMundi _ImagoMundi;
    private Master _Master;

    public DateTime CurrentDate { get;private set; }

    public Chronos(DateTime adate, IImagoMundi imagoMundi)
    {
        CurrentDate = adate;
        _ImagoMundi = imagoMundi;
    }
    public void InitMaster(Master master) => _Master = master;
    //----------------------------------------------------
    public void MundiProcess(float temp,float hourFract)
    {
        // The null-conditional calls make every tick a no-op for the Master until one is attached.
        _Master?.MundiProcess(temp, hourFract);
    }
    public void Process()
    {
        _Master?.Process(); 
    }
    public void NewHour()
    {
        // Only NewHour moves the date. NewDay leaves it alone, so the hour ticks alone carry the
        // date past midnight.
        CurrentDate = CurrentDate.AddHours(1);
        _Master?.NewHour();
        _ImagoMundi.NewHour();
    }
    public void NewDay()
    {
        _Master?.NewDay(); 
        _ImagoMundi.NewDay();
    }
    //--------------------------------------------------------
    public string GetStringDate() => CurrentDate.ToString("yyyy MMMM dd");
}
