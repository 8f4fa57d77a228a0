/*
 * Keeps Godot nodes for the terrain around the focal unit: hill and peak sprites and forest
 * multimeshes near it, plus fog sprites for landmarks its cartograph does not know. Each
 * dictionary maps a cell to the nodes made for it, so cells already drawn are not rebuilt.
 * LoadTerra must run before SetFocalUnit, because every update reads Terra and ForestGen. An
 * update runs when the focal unit changes and each time a focal fleet enters a new cell, adding
 * nodes for cells now in range and freeing those of cells that dropped out.
 */
using Godot;
using System.Collections.Generic;
using HexTerra;
using Utils;
using MechanicaMundi;
using OmResources;

namespace ImagoMundi;

internal partial class TerrainLayer : Node2D
{
	private readonly HashSet<VecInt2> CognitaCells = [];
	private readonly Dictionary<VecInt2, HashSet<Sprite2D>> TerrainSprites = [];
	private readonly Dictionary<VecInt2, MultiMeshInstance2D> TerrainMultiMeshes = [];
	private readonly Dictionary<VecInt2, HashSet<Sprite2D>> FogTerrainSprites = [];
    private Terra Terra;
    private AUnit _focalUnit;

	// game settings--
	private int gsLocusRange = 5;      // the distance from where the terrain is rendered


	private ForestGen ForestGen;


    public void LoadTerra(Terra terra, Image locusImage, Image bgImage)
	{
		Terra = terra;
		ForestGen = new(terra, locusImage, bgImage);
	}

	public void UpdateGameSettings()
	{
		// The new range takes effect only at the next update, when the focal unit changes or
		// moves.
		gsLocusRange = Gl.GameSettings.LocusRange;
	}

	public void SetFocalUnit(AUnit unit)
	{
		// Detaching from the old fleet first keeps a fleet that is no longer focal from triggering
		// updates.
		if (_focalUnit is Fleet oldFleet)
		{
			oldFleet.OnNewCell -= SgnlFleetNewCell;
		}

		_focalUnit = unit;

		if (unit is Fleet fleet)
		{
			fleet.OnNewCell += SgnlFleetNewCell;
		}

		UpdateTerrainSprites();
	}
	public void SgnlFleetNewCell()
	{
		UpdateTerrainSprites();
	}
    private void UpdateTerrainSprites()
    {
        if (_focalUnit == null) return;

        // The radius is one more than the setting: with LocusRange 5, CellsInRange is asked for
        // radius 6.
        HashSet<VecInt2> cellsInRange = Terra.CellsInRange(_focalUnit.Coor, gsLocusRange+1);

        foreach (VecInt2 cell in cellsInRange)
        {
            if (Terra.Terrain(cell) == Terrains.Forests)
                AddMultiMesh(cell);
			else
			{
				var terrain = Terra.Terrain(cell);
				if (terrain is Terrains.Hills or Terrains.Hill_Peaks)
					AddTerrainSprites(cell);
			}
		}

		// Keys are copied into new sets before deleting, since removing entries while enumerating
		// a dictionary's keys would throw.
		var staleSpriteCells = new HashSet<VecInt2>(TerrainSprites.Keys);
		var staleMeshCells = new HashSet<VecInt2>(TerrainMultiMeshes.Keys);

		staleSpriteCells.ExceptWith(cellsInRange);
		staleMeshCells.ExceptWith(cellsInRange);

		foreach (VecInt2 coor in staleSpriteCells)
			DeleteTerrainSprites(coor);
		foreach (VecInt2 coor in staleMeshCells)
			DeleteMultiMesh(coor);

		// Fog sprites mark unknown landmarks: peaks within two cells and hills on neighbouring
		// cells that the cartograph does not yet know.
		var legitFogCells = new HashSet<VecInt2>();
        var fogCells = Terra.CellsInRange(_focalUnit.Coor, 2);
        foreach (VecInt2 cell in fogCells)
        {
			if (Terra.Terrain(cell) == Terrains.Hill_Peaks && !_focalUnit.Adelantado.Cartograph.IsCognita(cell))
			{
				AddFogSprite(cell);
				legitFogCells.Add(cell);
			}
		}
		foreach (VecInt2 cell in _focalUnit.Neibs)
		{
			if (Terra.Terrain(cell) == Terrains.Hills && !_focalUnit.Adelantado.Cartograph.IsCognita(cell))
			{
				AddFogSprite(cell);
				legitFogCells.Add(cell);
			}
		}

		// Fog cells that are no longer in the legit set, being out of reach or now known to the
		// cartograph, are freed.
		var fogKeys = new HashSet<VecInt2>();
		foreach(VecInt2 cell in FogTerrainSprites.Keys)
		{
			fogKeys.Add(cell);
		}

		fogKeys.ExceptWith(legitFogCells);
		foreach (VecInt2 cell in fogKeys)
		{
			DeleteFogSprites(cell);
		}

    }

    private void AddTerrainSprites(VecInt2 coor)
    {
        if (!TerrainSprites.ContainsKey(coor))
        {
            var spriteDatas = Terra.GetTerrainSprites(coor);
            HashSet<Sprite2D> sprites = new();

            foreach (var data in spriteDatas)
            {
                Sprite2D sprite = GFabrica.CreateLocusTerrainSprite(data);
                AddChild(sprite);
                sprites.Add(sprite);
            }

            TerrainSprites.Add(coor, sprites);
        }
    }
    private void DeleteTerrainSprites(VecInt2 coor)
    {
        // Callers pass only keys taken from TerrainSprites, so the lookup finds an entry.
        foreach (Sprite2D sprite in TerrainSprites[coor])
        {
            sprite.QueueFree();
        }

        TerrainSprites.Remove(coor);
    }

    private void AddMultiMesh(VecInt2 cell)
    {
        if (!TerrainMultiMeshes.ContainsKey(cell))
        {
            // Every forest cell uses the first entry of the tree list.
            var tree = ResTerra.GetTreeList()[0];

            MultiMeshInstance2D mmi = ForestGen.CreateForestMultiMesh(cell, tree);
			// ZIndex 1 draws the forest above siblings left at the default 0.
			mmi.ZIndex = 1;
            AddChild(mmi);
            TerrainMultiMeshes.Add(cell, mmi);
        }
    }
    private void DeleteMultiMesh(VecInt2 cell)
    {
        TerrainMultiMeshes[cell].QueueFree();
        TerrainMultiMeshes.Remove(cell);
    }

	private void AddFogSprite(VecInt2 coor)
	{
		if (!FogTerrainSprites.ContainsKey(coor))
		{
			var spriteDatas = Terra.GetTerrainSprites(coor);
			HashSet<Sprite2D> sprites = new();

			foreach (var data in spriteDatas)
			{
				Sprite2D sprite = GFabrica.CreateLocusFogTerrainSprite(data);
                // A null factory result is logged and skipped; the cell is still stored, possibly
                // with an empty set, so it is not retried until its fog entry is removed.
                if(sprite != null)
                {
                    AddChild(sprite);
                    sprites.Add(sprite);
                }
                else
                {
                    GD.Print("FogSprite = null  " + data.Terrain.ToString());
                }
			}

			FogTerrainSprites.Add(coor, sprites);
		}
	}
	private void DeleteFogSprites(VecInt2 coor)
	{
		foreach (Sprite2D sprite in FogTerrainSprites[coor])
		{
			sprite.QueueFree();
		}

		FogTerrainSprites.Remove(coor);
	}

}
