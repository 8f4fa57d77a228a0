/*
 * Builds the Santa Maria model by fetching its sail, pennon and flag meshes from child nodes,
 * sorting them into the ship base class's groups and then loading materials.
 */
using System;
using System.Collections.Generic;
using Godot;

namespace ImagoMundi;

public partial class SantaMaria : AShip3D {
	private MeshInstance3D bowsail1;
	private MeshInstance3D foresail1;
	private MeshInstance3D mainsail1;
	private MeshInstance3D mainsail2;
	
	private MeshInstance3D lateen;
		
	private	MeshInstance3D fore_pennon;
	private	MeshInstance3D main_pennon;
	private	MeshInstance3D mizzen_pennon;

	private	MeshInstance3D flag;
	
	public override void InitTypeConstruction() {
		// Each string must match a child node name in this ship's scene.
		bowsail1 = GetNode<MeshInstance3D>("bow-sail");
		foresail1 = GetNode<MeshInstance3D>("foresail1");
		// mainsail1 is later placed in both the normal-sail group and the reef-sail group.
		mainsail1 = GetNode<MeshInstance3D>("mainsail1");
		mainsail2 = GetNode<MeshInstance3D>("mainsail2");
		lateen = GetNode<MeshInstance3D>("lateen");
		fore_pennon = GetNode<MeshInstance3D>("fore-pennon");
		main_pennon = GetNode<MeshInstance3D>("main-pennon");
		mizzen_pennon = GetNode<MeshInstance3D>("mizzen-pennon");
		flag = GetNode<MeshInstance3D>("flag");
		
		// List of all normal sails.
		Sails = [bowsail1, foresail1, mainsail1, mainsail2];
		// List of all lateen sails.
		Lateens = [lateen];
		// List of pennon flags
		Pennons = [fore_pennon, main_pennon, mizzen_pennon];
		// List of flags
		Flags = [flag];
		// List of reefsails
		Reefsails = [mainsail1];
		
		// Runs last, after every group has been filled.
		LoadMaterials();
	}
}
