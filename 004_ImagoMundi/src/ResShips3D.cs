using Godot;
using MechanicaMundi;
using OmResources;
using System.Collections.Generic;

namespace ImagoMundi;

static class ResShips3D {

	//3D SCENES
	public static PackedScene Nao1_scene { get; private set; }
	public static PackedScene SantaMaria_scene { get; private set; }

	//SAIL MATERIALS
	static ShaderMaterial SailMat;
	static ShaderMaterial LateenMat;
	static ShaderMaterial PennonMat;
	static ShaderMaterial FlagMat;

	// SAIL TEXTURES
	public static Texture2D SailTexture {get; private set;}
	public static Texture2D LateenTexture {get; private set;}
	public static Texture2D ReefSailTexture {get; private set;}
	public static Texture2D ReefLateenTexture {get; private set;}


//	ALL LOADS
	public static void LoadResources() {
		// Both loaders only assign fields, so their order here does not matter.
		LoadMaterials();
		LoadShips3D();
	}


//	3D MODEL LOADS
	static void LoadMaterials() {
		SailMat = (ShaderMaterial)ResourceLoader.Load("res://ship_resources/materials/sail.tres");
		LateenMat = (ShaderMaterial)ResourceLoader.Load("res://ship_resources/materials/lateen.tres");
		PennonMat = (ShaderMaterial)ResourceLoader.Load("res://ship_resources/materials/pennon.tres");
		FlagMat = (ShaderMaterial)ResourceLoader.Load("res://ship_resources/materials/flag.tres");
		// The generic GD.Load<T> gives the same result as the casting ResourceLoader.Load calls
		// above.
		SailTexture = GD.Load<Texture2D>("res://ship_resources/textures/sail2.png");
		LateenTexture = GD.Load<Texture2D>("res://ship_resources/textures/lateen2.png");
		ReefSailTexture = GD.Load<Texture2D>("res://ship_resources/textures/reef-sail.png");
		ReefLateenTexture = GD.Load<Texture2D>("res://ship_resources/textures/reef-lateen.png");
	}

	static void LoadShips3D() {
		//SHIPS
		Nao1_scene = (PackedScene)ResourceLoader.Load("res://ships/Nao/Nao1.tscn");
		SantaMaria_scene = (PackedScene)ResourceLoader.Load("res://ships/SantaMaria/santa_maria.tscn");
	}

	public static ShaderMaterial GetSailMaterial() {
		// Duplicate returns a plain Resource, so the cast is needed. Calling this before
		// LoadResources throws, because SailMat is still null.
		return (ShaderMaterial)SailMat.Duplicate();
	}

	public static ShaderMaterial GetLateenMaterial() {
		return (ShaderMaterial)LateenMat.Duplicate();
	}
	
	public static ShaderMaterial GetPennonMaterial() {
		return (ShaderMaterial)PennonMat.Duplicate();
	}
	
	public static ShaderMaterial GetFlagMaterial() {
		return (ShaderMaterial)FlagMat.Duplicate();
	}


	/// <summary>
	/// The icons are loaded by ResUnits from each ship type's folder.
	/// </summary>
	public static Texture2D GetIcon(ShipTypes shipType) {
		// This is only a pass-through, so the icon comes from whatever ResUnits holds for that
		// ship type.
		return ResUnits.GetShipIcon(shipType);
	}

	/// <summary>
	/// The sprites are loaded by ResUnits from each ship type's folder.
	/// </summary>
	public static Texture2D GetPortolanSprite(ShipTypes shipType) {
		return ResUnits.GetPortolanShip(shipType);
	}

}
