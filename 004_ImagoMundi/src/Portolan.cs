/*
 * Hosts the portolan map view and relays calls to its child layers. _Ready looks up each layer by
 * node name. ConnectNodes then wires in the UI compass, the Tempus clock and camera zoom events,
 * and LoadMundi hands the world to each layer. Activate reads Tempus and UpdateCognita reads
 * Player, so ConnectNodes and LoadMundi must run before them. UpdateCognita passes the player's
 * cartograph winds and settlements to their layers.
 */
using Godot;
using MechanicaMundi;

namespace ImagoMundi;

public partial class Portolan : Node2D
{
	Mundi Mundi;
	Player Player;
	Tempus Tempus;

	UiCompass PortolanCompass;
	UiPortolan UiPortolan;
	WindsLayer WindsLayer;
	PorSettlLayer PorSettlLayer;
	Godot.Vector2 lastCameraPos = Godot.Vector2.Zero;
	Godot.Vector2 lastCameraZoom = Godot.Vector2.One;
	PortolanMap PortolanMap;
	NavigationLayer NavigationLayer;
	CreaturesLayer CreaturesLayer;
	TestPortolanLayer TestPortolanLayer;

	public override void _Ready()
	{
		// Automatically find child nodes, and store them for future use:
		UiPortolan = GetNode<UiPortolan>(nameof(UiPortolan));
		PortolanMap = GetNode<PortolanMap>(nameof(PortolanMap));
		WindsLayer = GetNode<WindsLayer>(nameof(WindsLayer));
		PorSettlLayer = GetNode<PorSettlLayer>(nameof(PorSettlLayer));
		NavigationLayer = GetNode<NavigationLayer>(nameof(NavigationLayer));
		CreaturesLayer = GetNode<CreaturesLayer>(nameof(CreaturesLayer));
		TestPortolanLayer = GetNode<TestPortolanLayer>(nameof(TestPortolanLayer));
	}

	public void ConnectNodes(UiImagoMundi ui, Tempus tempus, Camera camera)
	{
		PortolanCompass = ui.UiCompass;
		UiPortolan.ConnectNodes(NavigationLayer, tempus);

		Tempus = tempus;
		NavigationLayer.ConnectNodes(tempus);

		// The handler rescales the fleet sprite whenever the camera zoom changes.
		camera.OnZoomChanged += SgnlCameraZoomChanged;
	}

	public void LoadMundi(Mundi mundi, Texture2D tex)
	{
		Mundi = mundi;
		// UpdateCognita reads Player, so this must run before it.
		Player = mundi.Player;

		PortolanMap.LoadMundi(tex, mundi);
		WindsLayer.LoadMundi(mundi);
		NavigationLayer.LoadMundi(mundi);
		CreaturesLayer.LoadMundi(mundi);
		TestPortolanLayer.LoadMundi(mundi);
	}


	public void SetFocalUnit(AUnit unit)
	{
		UiPortolan.SetFocalUnit(unit);
		NavigationLayer.SetFocalUnit(unit);
	} 

	public void Activate(bool activate)
	{
		Visible = activate;
		NavigationLayer.Activate(activate);
		UiPortolan.Visible = activate;
		// Runs on both activation and deactivation, and needs Tempus to be set by ConnectNodes
		// first.
		Tempus.SetPortolanTemp();
	}

	public void ShowWinds(bool show)
	{
		WindsLayer.Visible = show;
	}

	public void UpdateCognita(Texture2D tex)
	{
		PortolanMap.UpdateCognitaTexture(tex);
		WindsLayer.AddWinds(Player.Cartograph.CognitaWinds);
		PorSettlLayer.AddNewSettlements(Player.Cartograph.CognitaSettlements);
		CreaturesLayer.UpdateCognita();
	}

	public void TestShowCognita(bool show)
	{
		PortolanMap.TestShowCognita(show);
	}
	public void TestShowBots(bool show)
	{
		TestPortolanLayer.Visible = show;
	}
	public void NewHour()
	{
		TestPortolanLayer.NewHour();
	}
	public void NewDay()
	{
		TestPortolanLayer.NewDay();
	}

	private void SgnlCameraZoomChanged(Camera2D camera)
	{
		// The scale is inverse to zoom: zoom 2 gives 4 and zoom 0.5 gives 16, so the fleet keeps
		// about the same on-screen size.
		NavigationLayer.PortolanFleet.ScaleFleetSprite(8f / camera.Zoom.X);
	}
}
