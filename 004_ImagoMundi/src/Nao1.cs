/*
 * Binds the nao model's mast meshes, found by path under this node, into the sail, lateen, pennon
 * and flag lists of the shared ship base, then calls the base's material loading.
 */
using Godot;
using HexTerra;
using GodotUtils;
using MechanicaMundi;

namespace ImagoMundi;

public partial class Nao1 : AShip3D {

// 	NODES
	MeshInstance3D foresail1;
	MeshInstance3D mainsail1;
	MeshInstance3D mainsail2;
	MeshInstance3D lateen;
	
	MeshInstance3D fore_pennon;
	MeshInstance3D main_pennon;
	MeshInstance3D mizzen_pennon;

	MeshInstance3D main_flag;

	public override void InitTypeConstruction() {
		foresail1 = GetNode<MeshInstance3D>("foremast/foresail1");
		mainsail1 = GetNode<MeshInstance3D>("mainmast/mainsail1");
		mainsail2 = GetNode<MeshInstance3D>("mainmast/mainsail2");
		lateen = GetNode<MeshInstance3D>("mizzenmast/lateen");

		fore_pennon = GetNode<MeshInstance3D>("foremast/fore-pennon");
		main_pennon = GetNode<MeshInstance3D>("mainmast/main-pennon");
		mizzen_pennon = GetNode<MeshInstance3D>("mizzenmast/mizzen-pennon");
		
		main_flag = GetNode<MeshInstance3D>("mainmast/flag");
		
		// The three square sails go in Sails, and the mizzen lateen is kept apart in Lateens.
		Sails = [ foresail1, mainsail1, mainsail2 ];
		Lateens = [lateen];
		Pennons = [fore_pennon, main_pennon, mizzen_pennon];
		Flags = [main_flag];
		
		// mainsail1 is in both Sails and Reefsails, so that one mesh belongs to both groups.
		Reefsails = [ mainsail1 ];

		// All lists are filled before this call.
		LoadMaterials();
	}

}
