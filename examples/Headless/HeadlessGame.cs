using MechanicaMundi;
using Utils;

namespace Headless;

/// <summary>
/// Does the engine's part for the engine-free game: loads a world as 004 Main.LoadGame and LoadMundi
/// do, and drives its clock as 004 Tempus does, at the first temp.
/// </summary>
public class HeadlessGame
{
    private const int FramesPerHour = 10;

    public Mundi Mundi { get; }
    /// <summary>Real seconds per game hour, as Tempus.AdjustTimeScale sets it.</summary>
    public float GameHour { get; }
    public int HoursPassed { get; private set; }

    private int _hour;
    private float _hourFract;

    /// <param name="mundiPath">The folder whose MundiData.otd is read: a baked world or an autosave.</param>
    public HeadlessGame(string mundiPath, string bakedMundos, IImagoMundi view)
    {
        var mundiData = JsonUtils.Deserialize<MundiData>(File.ReadAllText(Path.Combine(mundiPath, "MundiData.otd")))!;
        string mundiFolder = Path.Combine(bakedMundos, mundiData.MundiName);
        Mundi = new Mundi(mundiData, mundiFolder, view);

        var unitSpeed = 0.4f * Mundi.Terra.CellSize.X / 3;
        var ratio = 10f / (60f * Mundi.Terra.DegreeInPixel.X);
        GameHour = ratio / unitSpeed;
        Gl.SetGameHour(GameHour);

        string settingsPath = Path.Combine(mundiFolder, "GameSettings.otd");
        if (File.Exists(settingsPath))
            Gl.UpdateGameSettings(JsonUtils.Deserialize<GameSettings>(File.ReadAllText(settingsPath))!);
        File.WriteAllText(settingsPath, JsonUtils.Serialize(Gl.GameSettings));
        Mundi.UpdateGameSettings();
        view.UpdateGameSettings();
        Mundi.SetStartPosition();
    }

    /// <summary>One frame of Tempus._Process; temp is the frame's game speed times its length.</summary>
    public void Frame(float temp)
    {
        _hourFract += temp / GameHour;
        while (_hourFract >= 1)
        {
            _hourFract -= 1;
            NewHour();
        }
        Mundi.Chronos.MundiProcess(temp, _hourFract);
        Mundi.Chronos.Process();
    }

    private void NewHour()
    {
        if (_hour == 24)
        {
            _hour = 0;
            Mundi.Chronos.NewDay();
        }
        Mundi.Chronos.NewHour();
        _hour++;
        HoursPassed++;
    }

    /// <summary>
    /// The Locus view's shallow-water stop (LocusFleet.CheckShallow): a fleet on a course whose point
    /// just ahead lies on land or off the map is on shallow water, and the game pauses for a new course.
    /// </summary>
    public bool FleetOnShallow()
    {
        var fleet = Mundi.Player.Fleet;
        if (fleet.SailingMode != SailingModes.Course) return false;
        var ahead = fleet.Position + 0.2f * Mundi.Terra.CellSize.X * Compass.VectorFromCourse(fleet.Course);
        var cell = Mundi.Terra.CoorFromPoint(ahead);
        return ahead.X < 0 || ahead.Y < 0 || ahead.X >= Mundi.Terra.MapSize.X || ahead.Y >= Mundi.Terra.MapSize.Y
            || cell == VecInt2.None || Mundi.Terra.IsLandRegion(cell);
    }

    /// <summary>
    /// Runs the given days, each through its day change, which is handled when the hour after its
    /// midnight starts, as in Tempus.NewHour.
    /// </summary>
    public void RunDays(int days) => RunHours(days * 24 + 1 - HoursPassed % 24);

    /// <summary>Runs the clock for the given hours, or until the fleet is stopped on shallow water.</summary>
    public void RunHours(int hours)
    {
        int end = HoursPassed + hours;
        while (HoursPassed < end && !FleetOnShallow()) Frame(GameHour / FramesPerHour);
    }
}
