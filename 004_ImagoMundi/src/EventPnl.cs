/*
 * Shows a game event in a panel. ConnectNodes must run first to supply the clock and the node to
 * hide. DisplayEvent then pauses time, clears the previous event and fills in image, text and one
 * entry per option. Choosing an option runs it and hides the event node; the close button only
 * hides it.
 */
using Godot;
using MechanicaMundi;

namespace ImagoMundi
{
	public partial class EventPnl : PanelContainer
	{
		#region Nodes

		[Export] public TextureRect EventImage { get; set; }
		[Export] public RichTextLabel RtInfo { get; set; }
		[Export] public RichTextLabel RtDescription { get; set; }
		[Export] public GridContainer ActionTable { get; set; }
		[Export] public Button ButtonClose { get; set; }

		#endregion

		private Tempus Tempus;
		private EventNode EventNode;

		public override void _Ready()
		{
			// Stays hidden until AddOptionButton adds an entry and shows it.
			ActionTable.Hide();
		}

		public void ConnectNodes(EventNode eventNode, Tempus tempus)
		{
			EventNode = eventNode;
			Tempus = tempus;

			// DisplayEvent needs Tempus and EventNode, so call this before it.
			ButtonClose.Pressed += EventNode.Hide;
		}

		public void DisplayEvent(AEventView evView)
		{
			Tempus.SetPause(true);
			ClearPanel();
			AddEventImage(evView.EventImage);
			if (!string.IsNullOrEmpty(evView.Info))
			{
				RtInfo.Show();
				RtInfo.Text = "";
				RtInfo.AppendText(evView.Info);
			}
			if (!string.IsNullOrEmpty(evView.Description))
			{
				RtDescription.Show();
				RtDescription.AppendText(evView.Description);
			}
			foreach (AEventOption option in evView.AvailableOptions)
			{
				AddOptionButton(option);
			}
		}

		private void ClearPanel()
		{
			EventImage.Hide();
			RtInfo.Hide();
			RtDescription.Clear();
			RtDescription.Hide();
			foreach (Node node in ActionTable.GetChildren())
			{
				// QueueFree frees the old entries only at the end of the frame, so they stay in
				// the grid until then.
				node.QueueFree();
			}
		}

		public void AddEventImage(Texture2D texture)
		{
			if (texture != null)
			{
				EventImage.Show();
				EventImage.Texture = texture;
			}
		}

		public void AddOptionButton(AEventOption option)
		{
			if (!string.IsNullOrEmpty(option.DisplayText))
			{
				Label optionLabel = new()
				{
					SizeFlagsHorizontal = Control.SizeFlags.ExpandFill,
					HorizontalAlignment = HorizontalAlignment.Left,
					Text = option.DisplayText,
				};
				ActionTable.AddChild(optionLabel);
			}

			Button optionBtn = new() { Text = "Ok" };
			// The option runs before the event node is hidden.
			optionBtn.Pressed += () => { option.OptionExecute(); EventNode.Hide(); };
			ActionTable.AddChild(optionBtn);
			ActionTable.Show();
		}
	}
}
