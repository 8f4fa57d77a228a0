/*
 * Edits game settings through three spin boxes. DisplaySettings loads the current values from
 * Gl.GameSettings. Accept builds a new GameSettings, hands it to Gl.UpdateGameSettings, then
 * notifies the owner. Cancel only asks the owner to close.
 */
using Godot;
using MechanicaMundi;

namespace ImagoMundi;

public partial class GameSettingsPanel : PanelContainer {


	private GameSettingsPanelOwner Owner;

	[Export] public SpinBox LocusRangeSpinBox { get; set; }

	[Export] public SpinBox LocusFleetScaleSpinBox { get; set; }

	[Export] public SpinBox WindChangeIntervalSpinBox { get; set; }

	[Export] public Button AcceptButton { get; set; }

	[Export] public Button CancelButton { get; set; }

	public override void _Ready() {

	}



	/// <summary>
	/// Must be called before the buttons are used, and each call adds another pair of handlers.
	/// </summary>
	public void ConnectNodes(GameSettingsPanelOwner owner) {
		this.Owner = owner;
		AcceptButton.Pressed += () => { AcceptGameSettings(); };
		CancelButton.Pressed += () => { owner.CloseGameSettingsPanel(); };
	}
	private void AcceptGameSettings() {
		// The settings are stored before the owner is told, so the owner sees the new values.
		Gl.UpdateGameSettings(GetSettings());
		Owner.AcceptGameSettings();
	}

	public void DisplaySettings() {
		LocusRangeSpinBox.Value = Gl.GameSettings.LocusRange;
		LocusFleetScaleSpinBox.Value = Gl.GameSettings.LocusFleetScale;
		WindChangeIntervalSpinBox.Value = Gl.GameSettings.WindChangeInterval;
	}

	/// <summary>
	/// The int casts truncate, so a box value of 12.7 becomes 12.
	/// </summary>
	private GameSettings GetSettings() {
		return new GameSettings() {
			LocusRange = (int)LocusRangeSpinBox.Value,
			WindChangeInterval = (int)WindChangeIntervalSpinBox.Value,
			LocusFleetScale = (float)LocusFleetScaleSpinBox.Value
		};
	}

}
