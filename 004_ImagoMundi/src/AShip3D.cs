/*
 * Sets up and animates a 3D ship. Subclasses fill the mesh lists in InitTypeConstruction, then
 * LoadMaterials gives every sail, lateen, pennon and flag its own shader material and sorts those
 * materials into the lists that later texture and flag calls work on. InitFleet must run before
 * the first frame: it builds the Skipper and sets the fleet that _Process reads each frame to
 * steer the ship, rock it and animate sails and flags.
 */
using Godot;
using System;
using System.Collections.Generic;
using MechanicaMundi;
using OmResources;
using Convert = System.Convert;


namespace ImagoMundi;


public abstract partial class AShip3D : Node3D
{
	public List<MeshInstance3D> Sails { get; set; } = [];
	public List<MeshInstance3D> Lateens {get;set;} = [];

	public List<MeshInstance3D> Pennons { get; set; } = [];
	public List<MeshInstance3D> Flags { get; set; } = [];
	public List<MeshInstance3D> Reefsails { get; set; } = [];
	/// <summary>
	/// Lateen materials go into allSailMats as well as lateenMats, so sail-wide texture changes
	/// reach them too.
	/// </summary>
	internal readonly List<ShaderMaterial> allSailMats = [];
	internal readonly List<ShaderMaterial> lateenMats = [];
	internal readonly List<ShaderMaterial> reefSailMats = [];
	internal readonly List<ShaderMaterial> noReefSailMats = [];
	internal readonly List<ShaderMaterial> flagMats = [];
	internal readonly List<ShaderMaterial> pennonMats = [];

	private readonly float dustingAngle = 7.5f;
	private readonly float dustingFrequency = 1f;


	private Skipper? Skipper;
	private Fleet? _fleet;
	private Tempus? _Tempus;
	private float t;

	public Texture2D? SailTex{get;private set;}

	public abstract void InitTypeConstruction();

	public void LoadMaterials()
	{
		foreach (var sail in Sails)
		{
			var mat = ResShips3D.GetSailMaterial();
			sail.SetSurfaceOverrideMaterial(0, mat);
			mat.SetShaderParameter("size_factor", sail.GetAabb().Size.Y);
			mat.SetShaderParameter("texture_albedo", ResShips3D.ReefSailTexture);
			allSailMats.Add(mat);
			// A sail listed in Reefsails goes to reefSailMats and any other sail to
			// noReefSailMats, so each sail material lands in exactly one of the two lists.
			if (Reefsails.Contains(sail))
				reefSailMats.Add(mat);
			else noReefSailMats.Add(mat);
		}
		foreach (var lateen in Lateens)
		{
			var mat = ResShips3D.GetLateenMaterial();
			lateen.SetSurfaceOverrideMaterial(0, mat);
			mat.SetShaderParameter("size_factor", lateen.GetAabb().Size.Y);
			mat.SetShaderParameter("texture_albedo", ResShips3D.ReefLateenTexture);
			allSailMats.Add(mat);
			lateenMats.Add(mat);
			if (Reefsails.Contains(lateen))
				reefSailMats.Add(mat);
			else noReefSailMats.Add(mat);
		}
		foreach (var pennon in Pennons)
		{
			var mat = ResShips3D.GetPennonMaterial();
			pennonMats.Add(mat);
			pennon.SetSurfaceOverrideMaterial(0, mat);
		}
		foreach (var flag in Flags)
		{
			var mat = ResShips3D.GetFlagMaterial();
			flagMats.Add(mat);
			flag.SetSurfaceOverrideMaterial(0, mat);
		}
		// Sails start on the reef textures, while SailTex records the texture that
		// ChangeSailTexture will look for.
		SailTex = ResShips3D.SailTexture;
	}
	public void SetNationFlags(string nation)
	{
		foreach (var fmat in flagMats)
		{
			fmat.SetShaderParameter("texture_albedo", ResNation.GetFlag(nation));
		}
		foreach (var pmat in pennonMats)
		{
			pmat.SetShaderParameter("texture_albedo", ResNation.GetPennon(nation));
		}

	}
	/// <summary>
	/// Only materials that currently show SailTex get the new texture, so sails on a different
	/// texture, such as the reef ones, keep it.
	/// </summary>
	public void ChangeSailTexture(Texture2D tex)
	{
		foreach (var sm in allSailMats)
		{
			if (SailTex == (Texture2D)sm.GetShaderParameter("texture_albedo"))
				sm.SetShaderParameter("texture_albedo", tex);
		}
		SailTex = tex;
	}
	public void InitFleet(Fleet fleet, Tempus tempus)
	{
		this._Tempus = tempus;
		this._fleet = fleet;
		this.Skipper = new (this, fleet);
		SetSails();
	}
	public void SetStartCourse(float course)
	{
		// Sailing resets the rotation every frame, so this course holds only until the first
		// _Process.
		this.RotationDegrees = new (0, -course, 0);
	}
	public void SetSails()
	{
		this.Skipper!.SetSails();
	}
	public override void _Process(double delta)
	{
		Sailing((float)delta);
	}
	public void Sailing(float delta)
	{
		CourseAndDusting(delta, Convert3dCourse(_fleet!.Course));
		Skipper!.UpdateFlagsAndRheas(_fleet.Wind);
		Skipper!.AnimateSails(delta);
	}
	public static float Convert3dCourse(float fleetCourse,float amplitude = 20.0f)
	{
		fleetCourse %= 360;
		if (fleetCourse < 0) { fleetCourse += 360; }
		// Pulls diagonal courses toward the north–south line and leaves 0, 90, 180 and 270
		// unchanged: 45 gives 45 − 20·sin(90°) = 25, and 135 gives 135 + 20 = 155.
		var ret = fleetCourse - amplitude * MathF.Sin(fleetCourse * MathF.PI / 90.0f);
		ret %= 360;
		if (ret < 0) {ret += 360;}
		return ret;
	}
	public void CourseAndDusting(float delta, float course)
	{
		t += dustingFrequency * delta;
		// Roll and pitch share one sine, so they peak together: roll reaches ±7.5° and pitch
		// ±3.75°, with a period of about 6.28 s at frequency 1.
		var roll = dustingAngle * (float)Math.Sin(t);
		var pitch = 0.5f * dustingAngle * (float)Math.Sin(t);
		this.RotationDegrees = new (pitch, -course, roll);
	}
}
