/*
 * Holds three buttons that switch the parent UI between map views through
 * UiImagoMundi.ChangeState.
 */
namespace ImagoMundi;

using Godot;

/// <summary>
/// Panel para los 3 diferentes mapas explorados: Locus, Portolan y PadronReal
/// </summary>
public partial class MapsPnl : MarginContainer
{
	private TextureButton bt_locus;
	private TextureButton bt_portolan;
	private TextureButton bt_padronReal;

	public override void _Ready()
	{
		bt_locus = GetNode<TextureButton>("v/bt_locus");
		bt_portolan = GetNode<TextureButton>("v/bt_portolan");
		bt_padronReal = GetNode<TextureButton>("v/bt_padronReal");
	}

	/// <summary>
	/// The button fields are null until _Ready has run, so calling this earlier throws a
	/// NullReferenceException.
	/// </summary>
	public void ConnectNodes(UiImagoMundi uiImagoMundi)
	{
		bt_locus.Pressed += () => uiImagoMundi.ChangeState(UiImagoMundi.State.Locus);
		bt_portolan.Pressed += () => uiImagoMundi.ChangeState(UiImagoMundi.State.Portolan);
		bt_padronReal.Pressed += () => uiImagoMundi.ChangeState(UiImagoMundi.State.PadronReal);
	}
}
