/*
 * Shows a notice with optional icon and text; the close button runs the exit callback set by the
 * caller.
 */
using Godot;
using ImagoMundi;

public partial class DemoCompletePanel : MarginContainer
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
		// ActionOnExit is read when the button is pressed, so a callback assigned later still
		// runs. If none is set, the press does nothing.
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
			// Resetting first stops the previous icon or text from carrying over.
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
			// Dropping the callback means each new activation needs its own.
			ActionOnExit = null;
			Hide();
		}
	}
}
