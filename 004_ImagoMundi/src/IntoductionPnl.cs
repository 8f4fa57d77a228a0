/*
 * Shows a notice panel with text and an optional icon, and reports its closing to the linked
 * NewGameStartNode. ConnectNodes must run before the close button is pressed, as the handler calls
 * that node.
 */
using System;
using Godot;
using ImagoMundi;

public partial class IntoductionPnl : VBoxContainer
{
	NewGameStartNode NewGameStartNode;
	TextureRect NoticeIcon;
	RichTextLabel RtInfo;
	Button bt_close;
	Action _userAction;
	public override void _Ready()
	{
		NoticeIcon = GetNode<TextureRect>("h0/NoticeIcon");
		RtInfo = GetNode<RichTextLabel>("scroll/rt_Info");
		bt_close = GetNode<Button>("bt_close");
	}

	void SetDefault()
	{
		NoticeIcon.Hide();
		RtInfo.Clear();
		NoticeIcon.Texture = null;
		_userAction = null;
	}

	public void ConnectNodes(NewGameStartNode node)
	{
		NewGameStartNode = node;
		bt_close.Pressed += OnBtClosePressed;
	}

	public void Activate(string text, Texture2D texture)
	{
		// Resets the panel so earlier text and icon don't carry over.
		SetDefault();
		if (texture != null)
		{
			NoticeIcon.Show();
			NoticeIcon.Texture = texture;
		}

		RtInfo.AppendText(text);
		Show();
		return;
	}

	void OnBtClosePressed()
	{
		Hide();
		NewGameStartNode.IntoductionClosed();
	}
}
