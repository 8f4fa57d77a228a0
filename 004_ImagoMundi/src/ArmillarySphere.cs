/*
 * Caches the child nodes in _Ready, then ConnectNodes binds the pause and auto buttons to a
 * Tempus. The up and down buttons step a speed factor from 1 to 4, recolour four indicator rects
 * and pass the factor to Tempus.
 */
using System;
using Godot;

namespace ImagoMundi;

public partial class ArmillarySphere : Control
{

	private Tempus Tempus;
	private ArcText ArcText;
	private TextureRect sun;
	private TextureButton bt_pause;
	private TextureButton bt_timeUp;
	private TextureButton bt_timeDown;
	private TextureButton bt_autoTemp;
	private TextureRect temp1;
	private TextureRect temp2;
	private TextureRect temp3;
	private TextureRect temp4;
	private TextureRect[] tempTextures;
	/// <summary>
	/// Starting speed; it also counts how many indicators are lit.
	/// </summary>
	private int tempFactor = 3;
	private bool autotempMode;


	public override void _Ready()
	{
		ArcText = GetNode<ArcText>("ArcText");
		sun = GetNode<TextureRect>("sun");
		bt_pause = GetNode<TextureButton>("bt_pause");
		bt_timeUp = GetNode<TextureButton>("bt_timeUp");
		bt_timeDown = GetNode<TextureButton>("bt_timeDown");
		bt_autoTemp = GetNode<TextureButton>("bt_autoTemp");
		temp1 = GetNode<TextureRect>("temp1");
		temp2 = GetNode<TextureRect>("temp2");
		temp3 = GetNode<TextureRect>("temp3");
		temp4 = GetNode<TextureRect>("temp4");
		tempTextures = [temp1, temp2, temp3, temp4];


		bt_timeUp.Pressed += () => TimeUp();
		bt_timeDown.Pressed += () => TimeDown();
	}


	/// <summary>
	/// Call after _Ready and before any speed button is pressed, because UpdateTemp uses Tempus.
	/// This call also sends the starting factor of 3.
	/// </summary>
	public void ConnectNodes(Tempus tempus)
	{
		Tempus = tempus;
		bt_pause.Toggled += (bool pressed) => Tempus.SetPause(pressed);
		bt_autoTemp.Toggled += OnSetAutotemp;
		UpdateTemp();
	}

	public void SetPause(bool paused)
		=> bt_pause.ButtonPressed = paused;

	public void PlayDisable(bool disable)
		=> bt_pause.Disabled = disable;

	public void SetAutoTemp(bool auto)
		=> bt_autoTemp.ButtonPressed = auto;

	public void SetTimeUp() => TimeUp();
	public void SetTimeDown() => TimeDown();

	public void UpdateDate(DateTime date)
		=> ArcText.UpdateDate(date);

	public void SunRun(float angle)
		=> sun.RotationDegrees = angle;

	private void TimeUp()
	{
		if (tempFactor < 4)
			tempFactor++;

		UpdateTemp();
	}

	private void TimeDown()
	{
		if (tempFactor > 1)
			tempFactor--;

		UpdateTemp();
	}

	private void UpdateTemp()
	{
		UpdateTempTextures();
		Tempus.ChangeTemp(tempFactor);
	}

	private void OnSetAutotemp(bool pressed)
	{
		autotempMode = pressed;
		Tempus.SetAutotemp(pressed);
	}

	/// <summary>
	/// In auto mode, control returns to Tempus. Otherwise only the local factor drops to 1, without
	/// a ChangeTemp call. In both cases the speed-up button is disabled.
	/// </summary>
	public void SetLocusTemp()
	{
		if (autotempMode)
		{
			Tempus.SetAutotemp(true);
			
		}
		else
		{
			tempFactor = 1;
			
		}
		UpdateTempTextures();
		bt_timeUp.Disabled = true;
	}
	public void SetPortolanTemp(int portolanTemp)
	{
		Tempus.SetAutotemp(false);	
		// The value is used as given, without clamping to 1..4.
		tempFactor = portolanTemp;
		UpdateTempTextures();
		bt_timeUp.Disabled = false;
	}

	/// <summary>
	/// For example, tempFactor 3 turns temp1–temp3 green and leaves temp4 tan.
	/// </summary>
	private void UpdateTempTextures()
	{
		for (int i = 0; i<4; i++)
		{
			if (i < tempFactor)
				tempTextures[i].Modulate = Colors.LawnGreen;
			else
				tempTextures[i].Modulate = Colors.Tan;
		}
	}
}
