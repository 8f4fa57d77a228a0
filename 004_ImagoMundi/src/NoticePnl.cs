/*
 * Shows one notice at a time, pausing Tempus while it is open. The close button runs any stored
 * action, hides the owning node and resumes time. ConnectNodes must run before the first
 * DisplayNotice, because SetDefault uses Tempus.
 */
using System;
using Godot;
using OmResources;
using Utils;

namespace ImagoMundi;


public partial class NoticePnl : VBoxContainer
{
	private Tempus Tempus;
	private NoticeNode NoticeNode;
	private TextureRect NoticeIcon;
	private RichTextLabel RtInfo;
	private Button bt_close;

	private Action _userAction;

	public override void _Ready()
	{
		NoticeIcon = GetNode<TextureRect>("NoticeIcon");
		RtInfo = GetNode<RichTextLabel>("rt_Info");
		bt_close = GetNode<Button>("bt_close");
	}

	private void SetDefault()
	{
		Tempus.SetPause(true);

		NoticeIcon.Hide();
		RtInfo.Clear();

		NoticeIcon.Texture = default;
		_userAction = null;
	}

	public void ConnectNodes(NoticeNode node, Tempus tempus)
	{
		NoticeNode = node;
		Tempus = tempus;

		bt_close.Pressed += OnBtClosePressed;
	}


	public void DisplayNotice(string text, Texture2D texture, Action action)
	{
		// Clears the previous text, icon and pending action, so a new notice fully replaces an
		// unclosed one.
		SetDefault();

		if (texture is not null)
		{
			NoticeIcon.Show();
			NoticeIcon.Texture = texture;
		}

		if (action is not null)
		{
			_userAction = action;
		}

		RtInfo.AppendText(text);
	}


	private void OnBtClosePressed()
	{
		// The action runs before time resumes, and it is cleared afterwards so it fires only once.
		_userAction?.Invoke();
		NoticeNode.Hide();
		Tempus.SetPause(false);

		_userAction = null;
	}




}
