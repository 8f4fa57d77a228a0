/*
 * Shows either the player's voyage in progress or the result of the most recently chronicled
 * voyage. _Ready must resolve the child nodes before ConnectNodes or LoadMundi run. LoadMundi
 * subscribes to the player's OnPlayerInCasa event, so arriving home shows the last
 * VoyageChronicles entry with a table of discoveries. Both display paths start from SetDefault's
 * baseline visibility and then reveal the extra nodes they need.
 */
using Godot;
using MechanicaMundi;
using System;
using System.Globalization;
using System.Linq;


namespace ImagoMundi
{
	public partial class VoyagePnl : MarginContainer
	{
		Player Player;
		// labels
		Label lb_num;
		Label lb_startDate;
		Label lb_endDate;
		Label lb_duration;
		GridContainer tableResult;
		Label lb_reputaion;
		Button bt_newContract;

		/// <summary>
		/// A fixed culture keeps month names in English whatever the system locale is.
		/// </summary>
		CultureInfo englishCulture = new CultureInfo("en-US");

		Label lb_1;
		Label lb_2;
		Label lb_3;



		// NODE BUILTIN FUNCTIONS //
		public override void _Ready()
		{
			lb_num = GetNode<Label>("m/v/lb_num");
			lb_startDate = GetNode<Label>("m/v/g/lb_startDate");
			lb_endDate = GetNode<Label>("m/v/g/lb_endDate");
			lb_duration = GetNode<Label>("m/v/g/lb_duration");
			tableResult = GetNode<GridContainer>("m/v/tableResult");
			lb_reputaion = GetNode<Label>("m/v/lb_reputaion");
			bt_newContract = GetNode<Button>("m/v/bt_newContract");
			lb_1 = GetNode<Label>("m/v/g/lb_1");
			lb_2 = GetNode<Label>("m/v/g/lb_2");
			lb_3 = GetNode<Label>("m/v/g/lb_3");
		}

		/// <summary>
		/// This needs _Ready to have run first, because bt_newContract is only assigned there.
		/// </summary>
		public void ConnectNodes(UiPadronReal uiPadronReal)
		{
			bt_newContract.Pressed += uiPadronReal.OnVoyageResultsClosed;
		}

		public void LoadMundi(Mundi mundi)
		{
			Player = mundi.Player;
			Player.OnPlayerInCasa += SgnlPlayerInCasa;
		}

		public void Activate(bool activate)
		{
			Visible = activate;
		}

		public void SgnlPlayerInCasa()
		{
			DisplayVoyageResult();
		}

		public void DisplayCurrentVoyage()
		{
			// A voyage numbered 0 is treated the same as no voyage, and every detail node except
			// lb_num is hidden.
			if(Player.Voyage == null || Player.Voyage.NumVoyage == 0)
			{
				lb_num.Text = "- No voyage -";
				lb_startDate.Visible = false;
				lb_endDate.Visible = false;
				lb_duration.Visible = false;
				tableResult.Visible = false;
				lb_reputaion.Visible = false;
				bt_newContract.Visible = false;
			}
			else
			{
				SetDefault();
				
				Voyage voyage = Player.Voyage;

				lb_num.Text = $"- Voyage {voyage.NumVoyage} -";
				lb_startDate.Text = FormatDate(voyage.StartDate);
				// Elapsed days are rounded up, so 2.1 days shows as 3.
				lb_duration.Text = Math.Ceiling((voyage.CurrentDate - voyage.StartDate).TotalDays).ToString();
			}
		}

		void SetDefault()
		{
			lb_num.Visible = true;
			lb_startDate.Visible = true;
			lb_endDate.Visible = false;
			lb_duration.Visible = true;
			tableResult.Visible = false;
			lb_reputaion.Visible = false;
			bt_newContract.Visible = false;
			lb_1.Visible = true;
			lb_2.Visible = false;
		}

		void DisplayVoyageResult()
		{
			// With no chronicled voyage the method returns early and the panel keeps whatever it
			// showed before.
			if(Player.VoyageChronicles.Count == 0)
				return;

			SetDefault();

			lb_2.Visible = true;
			lb_endDate.Visible = true;
			lb_reputaion.Visible = true;
			bt_newContract.Visible = true;
			tableResult.Visible = true;

			// The last chronicle entry is taken as the voyage that just ended.
			VoyageResultData result = Player.VoyageChronicles.Last();

			lb_num.Text = $"- Voyage {result.NumVoyage} result -";
			lb_startDate.Text = FormatDate(result.StartDate);
			lb_endDate.Text = FormatDate(result.FinalDate);
			lb_duration.Text = Math.Ceiling((result.FinalDate - result.StartDate).TotalDays).ToString();

			// child table
			foreach(Node child in tableResult.GetChildren())
			{
				// QueueFree defers deletion until the end of the frame, so the old rows are freed
				// while the new ones below are added alongside them.
				child.QueueFree();
			}

			// discoveries
			foreach(DiscovaryTypes discoveryType in Enum.GetValues<DiscovaryTypes>())
			{
				// label discovery type
				Label ltDiscoveryType = (Label)lb_startDate.Duplicate();
				ltDiscoveryType.Text = discoveryType.ToString();

				// number of Labels
				int numLabels = 0;
				int numSecLabels = 0;
				// A discovery type missing from either dictionary is shown as 0.
				if(result.Discoveries.TryGetValue(discoveryType, out int nLabels))
					numLabels = nLabels;
				if(result.SecondaryDiscoveries.TryGetValue(discoveryType, out int nSecLabels))
					numSecLabels = nSecLabels;

				// label number
				Label ltNumber = (Label)lb_startDate.Duplicate();
				ltNumber.Text = $" {numLabels} (+ secondary {numSecLabels})";

				// Each discovery type adds two children to the grid, its name and then its counts.
				tableResult.AddChild(ltDiscoveryType);
				tableResult.AddChild(ltNumber);
			}

			// reputation
			lb_reputaion.Text = $"Reputation + {result.AddedReputation}";
		}

		string FormatDate(DateTime date)
		{
			// For example, 5 March 1492 becomes "5  March 1492", with two spaces after the day.
			return $"{date.Day}  {date.ToString("MMMM", englishCulture)} {date.Year}";
		}
	} // class
} // namespace
