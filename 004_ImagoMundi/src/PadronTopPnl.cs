/*
 * Runs the top panel. A toggle button shows or hides the help block. The description first shows
 * the localized help and is replaced with player-specific text once LoadMundi receives a world.
 */
using System;
using Godot;
using MechanicaMundi;
using OmResources;
using Utils;

public partial class PadronTopPnl : MarginContainer
{
	[Export]
	public Button ToggleHelpButton;

	[Export]
	public RichTextLabel DescriptionLabel;

	[Export]
	public CanvasItem HelpBlock;

	[Export]
	public RichTextLabel HelpLabel;

	private Player player;

	public override void _Ready()
	{
		var helpMsg = ResLocales.GetText("ui", "PadronTopPanel", "Help");
		// Both labels start with the help paragraph, so the description shows help until LoadMundi
		// runs.
		this.HelpLabel.Text = this.DescriptionLabel.Text = BBCodeBuilder.AddParagraph(helpMsg);

		ToggleHelpButton.Toggled += (toggled) => this.ToggleHelpVisibility(toggled);
	}

	public void LoadMundi(Mundi mundi)
	{
		this.player = mundi.Player;
		// The localized template's [playerName] placeholder becomes the player's AdelantadoName.
		var s = ResLocales.GetText("ui", "PadronTopPanel", "Description").Replace("[playerName]", this.player.AdelantadoName);
		this.DescriptionLabel.Text = BBCodeBuilder.AddParagraph(s);
	}

	public void Activate(bool activate)
	{
		this.Visible = activate;
	}

	public void ToggleHelpVisibility(bool toggled)
	{
		this.HelpBlock.Visible = toggled;
	}
}
