/*
 * Turns events from the focused fleet into a modal notice. Each notice gets a localized italic
 * BBCode paragraph and, when one exists, an icon, and both go to the child panel. ConnectNodes
 * must run after _Ready, because it uses the panel fetched there. SetFocalUnit detaches the
 * previous fleet's handlers before it attaches the new one's, so handlers never stack, and a focal
 * unit that is not a Fleet gets no subscriptions.
 */
using System;
using Godot;
using MechanicaMundi;
using OmResources;
using Utils;

namespace ImagoMundi;


public partial class NoticeNode : CenterContainer
{


	private NoticePnl NoticePnl;
	private UiImagoMundi UiImagoMundi;

	private AUnit focalUnit;

	public override void _Ready()
	{
		NoticePnl = GetNode<NoticePnl>("p/NoticePnl");
	}

	public void ConnectNodes(UiImagoMundi uiImagoMundi, Tempus tempus)
	{
		UiImagoMundi = uiImagoMundi;
		NoticePnl.ConnectNodes(this, tempus);
	}

	public void SetFocalUnit(AUnit unit)
	{
		if (focalUnit is Fleet oldFleet)
		{
			oldFleet.OnNotice -= DisplayNotice;
			oldFleet.OnZoneEnter -= SgnlOnZoneEnter;
			oldFleet.OnZoneLeft -= SgnlOnZoneLeft;
		}

		focalUnit = unit;

		if (focalUnit is Fleet fleet)
		{
			fleet.OnNotice += DisplayNotice;
			fleet.OnZoneEnter += SgnlOnZoneEnter;
			fleet.OnZoneLeft += SgnlOnZoneLeft;
		}
	}

	public void DisplayNotice(NoticeTypes noticeType)
	{
		Show();

		string info = BBCodeBuilder.AddParagraph(ResLocales.GetNoticeText(noticeType), size: 24, italics: true, representation: true);
		// When no texture is found, null is passed on, and the panel then leaves its icon hidden.
		var texture = ResEvents.TryGetNoticeTexture(noticeType, out var texture2D) ? texture2D : default;

		NoticePnl.DisplayNotice(info, texture, null);

		// Running out of fuel also switches the whole UI to the Locus state while the notice is
		// open.
		if (noticeType == NoticeTypes.NoFuel)
		{
			UiImagoMundi.ChangeState(UiImagoMundi.State.Locus);
		}
	}
	/// <summary>
	/// Takes a callback that the panel runs when the notice is closed, and skips the NoFuel state
	/// change.
	/// </summary>
	public void DisplayNotice(NoticeTypes noticeType, Action action)
	{
		Show();

		string info = BBCodeBuilder.AddParagraph(ResLocales.GetNoticeText(noticeType), size: 24, italics: true, representation: true);
		var texture = ResEvents.TryGetNoticeTexture(noticeType, out var texture2D) ? texture2D : default;

		NoticePnl.DisplayNotice(info, texture, action);
	}

	private void SgnlOnZoneEnter(AZone zone)
	{
		Show();

		// The "OnEnter" key picks the enter wording for this zone type, and the leave handler uses
		// "OnLeft".
		string info = BBCodeBuilder.AddParagraph(ResLocales.GetZoneText(zone.ZoneType, "OnEnter"), size: 24, italics: true, representation: true);
		var texture = ResPortolan.TryGetZoneTexture(zone.ZoneType, out var texture2D) ? texture2D : default;

		NoticePnl.DisplayNotice(info, texture, null);
	}

	private void SgnlOnZoneLeft(AZone zone)
	{
		Show();

		string info = BBCodeBuilder.AddParagraph(ResLocales.GetZoneText(zone.ZoneType, "OnLeft"), size: 24, italics: true, representation: true);
		var texture = ResPortolan.TryGetZoneTexture(zone.ZoneType, out var texture2D) ? texture2D : default;

		NoticePnl.DisplayNotice(info, texture, null);
	}


}
