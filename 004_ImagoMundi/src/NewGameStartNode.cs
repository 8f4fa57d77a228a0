/*
 * Shows an introduction panel at game start with localized text and an image. When the panel
 * reports it closed, this node hides and invokes ClosingCallback.
 */
namespace ImagoMundi;

using System;
using Godot;

public partial class NewGameStartNode : PanelContainer
{
	[Export]
	private IntoductionPnl IntoductionPnl { get; set; }

	public Action ClosingCallback { private get; set; }

	public override void _Ready()
	{
		IntoductionPnl.ConnectNodes(this);
	}
	public void StartGame()
	{
		Show();
		var text = Utils.BBCodeBuilder.AddParagraph(OmResources.ResLocales.GetText("NewGameStart", "Introduction"));

		var texture = GD.Load<Texture2D>("res://ui/introduction_panel/coat.png");
		IntoductionPnl.Activate(text, texture);
	}

	public void IntoductionClosed()
	{
		Hide();
		// ClosingCallback must be set before the panel closes, since Invoke on null throws.
		ClosingCallback.Invoke();
	}
}
