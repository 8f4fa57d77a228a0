/*
 * Hint panel that Activate shows and its exit button hides.
 */
using Godot;


namespace ImagoMundi;

public partial class HintMenu : PanelContainer {
	Button bt_exit;
	public override void _Ready() {

		bt_exit = GetNode<Button>("cc/h/bt_exit");
		bt_exit.Pressed += Hide;
	}
	public void Activate() {
		Show();
	}


}
