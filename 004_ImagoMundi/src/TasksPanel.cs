/*
 * Shows demo task checkmarks. After LoadMundi hands it the Player, it refreshes the Santo Domingo
 * and Margarita marks every frame, and it marks the return task when OnPlayerInCasa fires after
 * either of those tasks is done.
 */
using Godot;
using ImagoMundi;
using MechanicaMundi;

public partial class TasksPanel : Control
{
	public UiImagoMundi UiImagoMundi { get; private set; }
	public Player Player { get; private set; }

	[Export] public Button MinimizeButton { get; set; }
	[Export] public Label TaskSantoDomingo { get; set; }
	[Export] public Label TaskMargarita { get; set; }
	[Export] public Label TaskReturn { get; set; }
	[Export] public Control TaskList { get; set; }

	public override void _Ready()
	{
		MinimizeButton.ButtonUp += MinimizeButton_ButtonUp;
	}

	public override void _Process(double delta)
	{
		// Player is read every frame, so LoadMundi must run before this node starts processing.
		TaskSantoDomingo.Text = Player.DEMO_MissionComplete ? "✔" : "-";
		TaskMargarita.Text = Player.DEMO_MargaritaFound ? "✔" : "-";
	}

	internal void ConnectNodes(UiImagoMundi uiImagoMundi)
	{
		UiImagoMundi = uiImagoMundi;
	}

	internal void LoadMundi(Mundi mundi)
	{
		this.Player = mundi.Player;
		this.Player.OnPlayerInCasa += Player_OnPlayerInCasa;
		// Sets the marks at once so they are correct before the next frame.
		TaskSantoDomingo.Text = Player.DEMO_MissionComplete ? "✔" : "-";
		TaskMargarita.Text = Player.DEMO_MargaritaFound ? "✔" : "-";
	}

	private void Player_OnPlayerInCasa()
	{
		// Either finished task is enough; nothing in this class clears the mark afterward.
		if(Player.DEMO_MissionComplete || Player.DEMO_MargaritaFound)
			TaskReturn.Text = "✔";
	}

	private void MinimizeButton_ButtonUp()
	{
		TaskList.Visible = !TaskList.Visible;
	}
}
