using Godot;
using HexTerra;
using MechanicaMundi;

namespace ImagoMundi;

/// <summary>
/// Управление режимами игры
/// действия такие как:
/// pause
/// stop
/// play
/// pre temp
/// auto temp
/// </summary>
public partial class Tempus : Node
{
    private Terra Terra;
    private Chronos Chronos = null!;
    private ImagoMundi ImagoMundi = null!;

    private AUnit? _focalUnit;

    private ArmillarySphere ArmillarySphere = null!;
    private SailingPie2 SailingPie2 = null!;

    private readonly float[] _tempList = { 1f, 2f, 4f, 6f };

    //play время в час  в 1 секунду
    public float HourFract { get; private set; } = 0f; //долевое время от смены часа
    public float DayFract { get; private set; } = 0f; //долевое время от смены дня
    private float currentTemp = 1f; //темп при игре locus 1f,portolan- 2,4,6
    private float Temp = 1f; //текущяя скорость игры hour
    private bool pause = true;


    public int Hour = 0; //текущий час


    const float maxFleetSpeed = 10f;

    const float sizeUnitFactor = 0.4f; //0.4
    private float GameHour = 0.2f;

    //переменная гор (часа) в единицу игрового времени,
    //запускается при загрузке

    private int portolanTempNum;

    private float autoTemp = 1f; //темп для автоматического выбора
    private bool autoTempMode = false; //состояние трогать ли темп или нет

    //соединеие между собой и каждым дочерним нодов
    public void ConnectNodes(ImagoMundi imagoMundi)
    {
        ImagoMundi = imagoMundi;
        SailingPie2 = imagoMundi.Locus.UiLocus.SailingPie2;
        ArmillarySphere = imagoMundi.UiImagoMundi.ArmillarySphere;
    }

    //------------------loaded mundi------------------------------------------------------
    public void LoadMundi(Mundi mundi)
    {
        Terra = mundi.Terra;
        Chronos = mundi.Chronos;
        ArmillarySphere.UpdateDate(Chronos.CurrentDate);
        AdjustTimeScale();
    }

    public void SetFocalUnit(AUnit unit)
    {
        _focalUnit = unit;
    }

    /// <summary>
    /// Подготовить масштаб игрового и реального времени до GameHour==
    /// каждый cellsize прохождение одного часа,
    /// fleet проходит 60 количество клеток от в одном градусе
    /// </summary>
    private void AdjustTimeScale()
    {
        //один 25% cell за час для unit чтобы игра не подтормаживала
        var unitSpeed = sizeUnitFactor * Terra.CellSize.X / 3;

        //для 60 клеток за час fleet
        var fleetSpeed = 60f * Terra.DegreeInPixel.X;

        // Fleet speed is the pixels per hour of 60 cells per degree; ratio scales the fixed
        // maximum fleet speed against it, so larger maps give a smaller ratio.
        var ratio = maxFleetSpeed / fleetSpeed;

        // Real seconds per game hour. Example: CellSize.X 30 gives unitSpeed 4; ratio 0.5 then
        // makes GameHour 0.125, so at temp 1 one hour passes in 0.125 s.
        GameHour = ratio / unitSpeed;
        autoTemp = ratio * 2f / 3f;
        Gl.SetGameHour(GameHour);

        //for testing
        GD.Print("----------- Tempus---------");
        GD.Print($"GameHour  {GameHour}");
        GD.Print(".............Tempus...............");
    }

    //-----------------------------------------------------
    public void SetAutotemp(bool autoTemp)
    {
        SetAutoTempMode(autoTemp);
    }

    public float GetAutoTemp()
    {
        if (_focalUnit is Fleet fleet)
        {
            // Caps the rate at the fastest listed temp (6) when the fleet is slow; a velocity of
            // zero also lands here, so the division below never sees zero.
            if ((autoTemp / _tempList[3]) > fleet.Velocity.Length())
                return _tempList[3];
            // Faster fleets get a lower temp, keeping their on-screen speed about constant.
            return (autoTemp / fleet.Velocity.Length());
        }

        else return _tempList[0];
    }


    //----------------------/gemu----------------------
    //изменение скорости для locus or portolan-но она из диалог менджера
    public void ChangeTemp(int tempNum)
    {
        portolanTempNum = tempNum;
        // tempNum is 1-based (1..4); 0 or above 4 throws IndexOutOfRange.
        currentTemp = _tempList[portolanTempNum - 1];
    }

    //Устновка в начале локус темп
    public void SetLocusTemp()
    {
        currentTemp = _tempList[0];
        ArmillarySphere?.SetLocusTemp();
    }

    //установка скорости после использования локус-к port/temp
    public void SetPortolanTemp()
    {
        // Restores the last temp set through ChangeTemp; before any call portolanTempNum is 0 and
        // this index throws.
        currentTemp = _tempList[portolanTempNum - 1];
        ArmillarySphere?.SetPortolanTemp(portolanTempNum);
    }

    //открыта на паузе
    public void SetPause(bool apause)
    {
        pause = apause;
        ArmillarySphere?.SetPause(pause);
    }

    //избежать проигрывания 
    public void PlayDisable(bool disable)
    {
        ArmillarySphere.PlayDisable(disable);
    }

    //в процессе диалога
    public void SetAutoTempMode(bool auto)
    {
        autoTempMode = auto;
    }

    //кнопки в диалоге manager
    public void SetTimeUp()
    {
        ArmillarySphere.SetTimeUp();
    }

    public void SetTimeDown()
    {
        ArmillarySphere.SetTimeDown();
    }
    //--------------------Час.День.Месяц.Год---------

    //установка новых даты
    private void NewDay()
    {
        Chronos.NewDay();
        ArmillarySphere.UpdateDate(Chronos.CurrentDate);
    }

    public void NewHour()
    {
        // Hour runs 1..24 after increments; the day rolls over on the hour after 24, not at 24
        // itself.
        if (Hour == 24)
        {
            Hour = 0;
            NewDay(); //for ui
        }

        Chronos.NewHour();
        Hour++;
    }

    ////////////////////////Феноменом мирового масштаба является магия Времени.

    public override void _Process(double delta)
    {
        if (!pause)
        {
            if (autoTempMode)
            {
                // Temp is game-speed times frame time, so elapsed game time does not depend on
                // frame rate.
                Temp = GetAutoTemp() * (float)delta;
            }
            else
            {
                Temp = currentTemp * (float)delta;
            }

            // A frame longer than one game hour can push this past 2; each whole hour is then
            // advanced in turn below.
            HourFract += Temp / GameHour;

            // Day fraction drives the sun angle below, 0..1 mapped to 0..360 degrees.
            DayFract = (Hour + HourFract) / 24;

            while (HourFract >= 1)
            {
                // The remainder is kept rather than reset to zero so no fractional time is lost.
                HourFract -= 1;
                NewHour();
            }

            if (HourFract > 1)
            {
                GD.Print($"---bug--------------------------------------delta {delta}");
                GD.Print($"---bug--------------------------------------HourFract {HourFract}");
            }
            ArmillarySphere?.SunRun(DayFract * 360);
            //chronos
            Chronos.MundiProcess(Temp, HourFract);
        }

    //chronos работает внезависимости от паузы просто процесс всегда крутиться
    Chronos?.Process();
    }
}
