using MechanicaMundi;

namespace Headless;

/// <summary>
/// Console stand-in for the game's Godot view (004 ImagoMundi): it prints each new day with the
/// player fleet's state and gives the autosave folder.
/// </summary>
public class ConsoleImagoMundi(string autosaveFolder, TextWriter output) : IImagoMundi
{
    public Mundi? Mundi { get; set; }

    public void UpdateGameSettings() { }
    public void NewHour() { }

    public void NewDay()
    {
        if (Mundi == null) return;
        var fleet = Mundi.Player.Fleet;
        output.WriteLine($"{Mundi.Chronos.GetStringDate()}: cell {fleet.Coor}, sails {fleet.Sails}, mode {fleet.SailingMode}, area {fleet.SailingArea}");
    }

    public string GetAutosaveFolder() => autosaveFolder;
}
