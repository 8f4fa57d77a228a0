/*
 * Chooses the music on the shared Jukebox from where the player and the focal fleet are: the casa
 * theme at home, port sounds in port, area sounds at sea. LoadMundi must run first, since the
 * handlers and SetMusicByUiState read Player.
 */
using Godot;
using MechanicaMundi;

namespace ImagoMundi;

public partial class BackgroundSounds : Node
{
	public Player Player { get; private set; }

	public override void _Ready()
	{
	}
	public override void _Process(double delta)
	{
	}

	internal void LoadMundi(Player player)
	{
		Player = player;
		Player.OnPlayerInCasa += Player_OnPlayerInCasa;
		Player.CasaLeaved += Player_CasaLeaved;
	}


	public void Play(UiImagoMundi.State uiState)
	{
		SetMusicByUiState(uiState);
	}

	private void Player_OnPlayerInCasa()
	{
		SetMusicInCasa();
	}
	private void Player_CasaLeaved(object sender, Player.PlayerLeaveCasaEventArgs e)
	{
		// Leaving casa hands the music back to the focal fleet; if the focal unit is not a fleet,
		// nothing new starts.
		ForcePlayByFocalUnit();
	}
	internal void SetMusicByUiState(UiImagoMundi.State state)
	{
		if(state == UiImagoMundi.State.PadronReal)
		{
			if (Player.IsInHomePort)
				SetMusicInCasa();
		}

	}
	private void SetMusicInCasa()
	{
		// Returning early keeps the casa theme from restarting when it already plays.
		if (Jukebox.Instance.PlayingCategory == "Casa-Theme")
			return;

		Jukebox.Instance.Stop();
		Jukebox.Instance.PlayCategory("Casa-Theme", true);
	}

	public AUnit FocalUnit { get; private set; }
	internal void SetFocalUnit(AUnit unit)
	{
		// Handlers leave the old fleet before the new unit is stored, so only the focal fleet
		// drives the music.
		if(FocalUnit is Fleet oldFleet)
			oldFleet.OnNewCell -= FocalUnit_OnNewCell;
		if(FocalUnit is Fleet fleet)
			fleet.OnSailingModeChanged -= FocalUnit_OnSailingModeChanged;

		FocalUnit = unit;
		if(FocalUnit is Fleet newFleet)
			newFleet.OnNewCell += FocalUnit_OnNewCell;
		if(FocalUnit is Fleet theFleet)
			theFleet.OnSailingModeChanged += FocalUnit_OnSailingModeChanged;
	}
	

	private void FocalUnit_OnNewCell()
	{
		if(FocalUnit is not Fleet fleet)	return;
		if(fleet.SailingMode == SailingModes.InPort)
			PlayPortSounds();
		else
			PlayAreaSounds(fleet.SailingArea);
	}
	private void FocalUnit_OnSailingModeChanged(object sender, Fleet.SailingModeChangedEventArgs e)
	{
		if(sender is not Fleet fleet)	return;
		if (e.OldSailingMode == e.NewSailingMode) return;
		// At home the casa theme wins. Equal modes returned above, so at most one branch below
		// runs; a change between two non-port modes plays nothing.
		if(Player.IsInHomePort)	return;
		if(e.NewSailingMode == SailingModes.InPort)
		{
			PlayPortSounds();
		}
		if(e.OldSailingMode == SailingModes.InPort)
		{
			PlayAreaSounds(fleet.SailingArea);
		}
	}
	private void ForcePlayByFocalUnit()
	{
		FocalUnit_OnNewCell();
	}

	private void PlayPortSounds()
	{
		Jukebox.Instance.PlayCategory("InPort", true);
	}
	private void PlayAreaSounds(SailingAreas area)
	{
		// The ocean and the bay have their own categories; any other area pauses the music.
		switch (area)
		{
			case SailingAreas.Ocean:
				Jukebox.Instance.PlayCategory("Ocean", true);
				break;
			case SailingAreas.Bay:
				Jukebox.Instance.PlayCategory("Bay", true);
				break;
			default:
				Jukebox.Instance.Pause(true);
				break;
		}
	}
}
