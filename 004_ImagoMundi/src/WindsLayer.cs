/*
 * Draws one wind sprite per map cell from a dictionary of known winds. Sprites are keyed by cell,
 * so repeated AddWinds calls only add sprites for new cells; existing sprites are never replaced
 * or removed.
 */
using Godot;
using GodotUtils;
using HexTerra;
using MechanicaMundi;
using System.Collections.Generic;
using Utils;

namespace ImagoMundi;

public partial class WindsLayer : Node2D{

    private Terra Terra;
    private readonly Dictionary<VecInt2, Sprite2D> windSprites = [];

    public void LoadMundi(Mundi mundi){
        Terra = mundi.Terra;
    }

    public void AddWinds(IReadOnlyDictionary<VecInt2, Wind> cognitaWinds){
        foreach(var winds in cognitaWinds){
            if(!windSprites.ContainsKey(winds.Key))
                AddWind(winds.Key, winds.Value);
        }
    }

    private void AddWind(VecInt2 coor, Wind wind){
        if(windSprites.ContainsKey(coor)) return;
        // No sprite is created for coordinate VecInt2.Zero.
        if(coor == VecInt2.Zero) return;
        var cpos = Terra.CellCenter(coor).ToGDVec2();
        var sprt = GFabrica.CreatePortolanWindSprite(wind, cpos);
        windSprites.Add(coor, sprt);
        AddChild(sprt);
    }

}
