/*
 * Loads terrain and tree textures into static dictionaries once, then serves lookups by terrain
 * and sprite name. LoadResources must run before any getter: it sets the fallback texture that
 * sprite getters return for unknown names, then fills the terrain maps and the tree map. Every map
 * is filled with Dictionary.Add, so loading a second time throws on keys that are already present.
 */
using GodotUtils;
using HexTerra;
using System;
using System.Collections.Generic;
using System.IO;

namespace OmResources;

public static class ResTerra
{
    /// <summary>
    /// Stays null until LoadResources runs, so getters that fall back to it return null before
    /// loading.
    /// </summary>
    private static Godot.Texture2D? defaultTexture = null;
    private static readonly Dictionary<Terrains, Dictionary<string, Godot.Texture2D>> LocusTerrainSprites = [];
    private static readonly Dictionary<string, Godot.Texture2D> LocusFogMountainsSprites = [];
    private static readonly Dictionary<string, Godot.Texture2D> LocusFogPeakSprites = [];
    private static readonly Dictionary<Terrains, Dictionary<string, Godot.Texture2D>> PortolanTerrainSprites = [];
    private static readonly Dictionary<string, Godot.Texture2D> Trees = [];

    public static void LoadResources()
    {
        defaultTexture = LoadUtils.LoadTexture(Path.Combine(GPaths.LocusTerrain, "default.png"));
        LoadTerrainSprites();
        LoadTrees();
    }

    private static void LoadTerrainSprites()
    {
        // Minor gets no entry in either map, so indexing the portolan map with it throws
        // KeyNotFoundException.
        foreach (Terrains ter in Enum.GetValues(typeof(Terrains)))
        {
            if (ter == Terrains.Minor)
                continue;
            Dictionary<string, Godot.Texture2D> texsLocus = LoadUtils.LoadDictionaryTextures(Path.Combine(GPaths.LocusTerrain, ter.ToString()));
            Dictionary<string, Godot.Texture2D> texsLocustemp = [];
            if (ter == Terrains.Hills)
            {
                foreach (var tex in texsLocus)
                {
                    // A trailing 'f' marks a fog variant, stored under the name without it, so
                    // "a1f" is stored as "a1" in the fog map and "a1" stays in the terrain map.
                    if (tex.Key.EndsWith('f'))
                        LocusFogMountainsSprites.Add(tex.Key[..^1], tex.Value);
                    else
                        texsLocustemp.Add(tex.Key, tex.Value);
                }
                LocusTerrainSprites.Add(ter, texsLocustemp);
            }
            else if (ter == Terrains.Hill_Peaks)
            {
                foreach (var tex in texsLocus)
                {
                    if (tex.Key.EndsWith('f'))
                        LocusFogPeakSprites.Add(tex.Key[..^1], tex.Value);
                    else
                        texsLocustemp.Add(tex.Key, tex.Value);
                }
                LocusTerrainSprites.Add(ter, texsLocustemp);
            }
            else if (ter == Terrains.Forests)
            {
                // Terrains other than Hills, Hill_Peaks and Forests get no locus entry, only a
                // portolan one.
                LocusTerrainSprites.Add(ter, texsLocus);
            }
            // Portolan sprites are loaded for every terrain except Minor, with no fog split.
            Dictionary<string, Godot.Texture2D> texsPortolan = LoadUtils.LoadDictionaryTextures(Path.Combine(GPaths.PortolanTerrain, ter.ToString()));
            PortolanTerrainSprites.Add(ter, texsPortolan);
        }
    }
    public static void LoadTrees()
    {
        foreach (var (name, tex) in LoadUtils.LoadDictionaryTextures(Path.Combine(GPaths.LocusTerrain, "trees")))
        {
            Trees.Add(name, tex);
        }
    }
    /// <summary>
    /// Returns a new empty dictionary for terrains that have no locus entry.
    /// </summary>
    public static Dictionary<string, Godot.Texture2D> GetLocusTerrainSprites(Terrains terrain)
    {
        if (LocusTerrainSprites.TryGetValue(terrain, out var dict))
            return dict;
        return [];
    }
    /// <summary>
    /// Indexes the outer map directly, so terrains without a locus entry throw; only an unknown
    /// name falls back to the default texture.
    /// </summary>
    public static Godot.Texture2D GetLocusTerrainSprite(Terrains terrain, string tex_name)
    {
        if (LocusTerrainSprites[terrain].TryGetValue(tex_name, out var tex))
            return tex;
        return defaultTexture!;
    }
    public static Godot.Texture2D GetFogMountainSprite(string tex_name)
    {
        if (LocusFogMountainsSprites.TryGetValue(tex_name, out var tex))
            return tex;
        // Falls back to the plain Hills sprite of the same name, and from there to the default
        // texture.
        return GetLocusTerrainSprite(Terrains.Hills, tex_name);
    }
    public static Godot.Texture2D GetFogPeakSprite(string tex_name)
    {
        if (LocusFogPeakSprites.TryGetValue(tex_name, out var tex))
            return tex;
        return GetLocusTerrainSprite(Terrains.Hill_Peaks, tex_name);
    }
    public static Dictionary<string, Godot.Texture2D> GetPortolanTerrainSprites(Terrains terrain)
    {
        return PortolanTerrainSprites[terrain];
    }
    public static Godot.Texture2D GetPortolanTerrainSprite(Terrains terrain, string tex_name)
    {
        if (PortolanTerrainSprites[terrain].TryGetValue(tex_name, out var tex))
            return tex;
        return defaultTexture!;
    }
    /// <summary>
    /// Returns the stored dictionary itself, so changes made by callers reach every later lookup.
    /// </summary>
    public static Dictionary<string, Godot.Texture2D> GetTreeDic() { return Trees; }
    /// <summary>
    /// Copies the values into a new list on each call.
    /// </summary>
    public static List<Godot.Texture2D> GetTreeList() { return [.. Trees.Values]; }
}
