/*
 * Callbacks the owner of a game settings panel implements, to accept the settings or close the
 * panel.
 */
namespace ImagoMundi;
public interface GameSettingsPanelOwner
{
    public void AcceptGameSettings();
    public void CloseGameSettingsPanel();
}
