/*
 * Debug panel whose toggle buttons switch the portolan's winds, cognita and test-bot displays.
 * Another button saves the current viewport as a numbered PNG. ConnectNodes must run after _Ready,
 * because it uses the buttons found there.
 */
using Godot;
using System;

namespace ImagoMundi;

public partial class PortolanDebugPanel : MarginContainer
{
	// --Onready nodes---------------------------------
	TextureButton bt_winds;
	Button bt_cognita;
	Button bt_test_bots;
	Button bt_screen;

	/// <summary>
	/// Not persisted, so file names start again from screen0 on each run.
	/// </summary>
	int screenNum = 0;


	// ============ GODOT METHODS ============

	public override void _Ready()
	{
		// Automatically find child nodes, and store them for future use:
		this.bt_winds = GetNode<TextureButton>("v/bt_winds");
		this.bt_cognita = GetNode<Button>("v/bt_cognita");
		this.bt_test_bots = GetNode<Button>("v/bt_test_bots");
		this.bt_screen = GetNode<Button>("v/bt_screen");
	}


	// ============ PUBLIC METHODS ============

	public void ConnectNodes(Portolan portolan)
	{
		bt_winds.Toggled += (pressed) => portolan.ShowWinds(pressed);
		bt_cognita.Toggled += (pressed) => portolan.TestShowCognita(pressed);
		bt_test_bots.Toggled += (pressed) => portolan.TestShowBots(pressed);
		bt_screen.Pressed += GetScreenShot;
	}

	// ============ CALLBACKS ============
	async void GetScreenShot()
	{
		// The waits before and after the forced draw let the viewport texture hold a fully
		// rendered frame before it is read.
		await this.ToSignal(GetTree(), SceneTree.SignalName.ProcessFrame);
		RenderingServer.ForceDraw();
		await this.ToSignal(GetTree(), SceneTree.SignalName.ProcessFrame);
		// Has no effect if the folder already exists.
		System.IO.Directory.CreateDirectory(OmResources.GPaths.Screenshots);
		GetViewport().GetTexture().GetImage().SavePng(
			System.IO.Path.Combine(
				OmResources.GPaths.Screenshots,
				"screen"+this.screenNum+".png"
			)
		);
		this.screenNum++;
	}

}
