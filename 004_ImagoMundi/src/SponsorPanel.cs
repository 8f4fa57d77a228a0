/*
 * Shows a notice panel with text and an optional icon using nodes assigned in the editor, and runs
 * whatever ActionOnExit holds when the close button is pressed. Deactivating hides the panel and
 * drops that action.
 */
using System;
using ImagoMundi;
using Godot;
using GD = Godot.GD;

public partial class SponsorPanel : MarginContainer
{
	[Export]
	public TextureRect NoticeIcon { get; set; }
	[Export]
	public RichTextLabel RtInfo { get; set; }
	[Export]
	public Button ButtonClose { get; set; }
	public Action ActionOnExit { get; internal set; }

	public override void _Ready()
	{
		ButtonClose.Pressed += () =>
		{
			ActionOnExit?.Invoke();
		};
	}

	void SetDefault()
	{
		NoticeIcon.Hide();
		RtInfo.Clear();
		NoticeIcon.Texture = null;
	}

	public void ConnectNodes(UiPadronReal ui)
	{
	}

	public void Activate(bool activate, string text = null, Texture2D texture = null)
	{
		if (activate)
		{
			SetDefault();
			if (texture != null)
			{
				NoticeIcon.Show();
				NoticeIcon.Texture = texture;
			}
			// The text is appended after the Clear in SetDefault, so it replaces earlier content.
			RtInfo.AppendText(text);
			Show();
		}
		else
		{
			ActionOnExit = null;
			Hide();
		}
	}
}
