/*
 * Shows the introduction notice with optional icon and text; closing runs whatever exit callback
 * the caller assigned.
 */
using Godot;
using ImagoMundi;

public partial class PadronIntroductionPnl : MarginContainer
{
	[Export]
	public TextureRect NoticeIcon { get; set; }

	[Export]
	public RichTextLabel RtInfo { get; set; }

	[Export]
	public Button ButtonClose { get; set; }

	public System.Action ActionOnExit { get; internal set; } = null;

	public override void _Ready()
	{
		// The callback is looked up on each press, not captured here, so it can be replaced
		// between activations.
		ButtonClose.Pressed += () => ActionOnExit?.Invoke();
	}

	private void SetDefault()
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
			// An activation without a texture leaves the icon hidden rather than showing an old
			// image.
			SetDefault();

			if (texture != null)
			{
				NoticeIcon.Show();
				NoticeIcon.Texture = texture;
			}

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
