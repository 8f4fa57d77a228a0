/*
 * Global holder of the current GameSettings and game-hour value. It starts with default settings
 * and GameHour 1, and each setter replaces its value.
 */
namespace MechanicaMundi;

public static class Gl
{
    public static GameSettings GameSettings { get; private set; } = new GameSettings();

    public static float GameHour { get; private set; } = 1f;

    public static void UpdateGameSettings(GameSettings settings)
    {
        GameSettings = settings;
    }
    public static void SetGameHour(float gameHour)
    {
        GameHour = gameHour;
    }
}
