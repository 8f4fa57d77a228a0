/*
 * Loads portolan map artwork: decor textures by name, one texture for each of five wind types plus
 * the wind arrow, and one texture for each zone type. LoadResources runs the three loaders in
 * turn, and the getters read the filled dictionaries afterwards.
 */
using Godot;
using GodotUtils;
using MechanicaMundi;
using System;
using System.Collections.Generic;
using System.IO;
using Utils;

namespace OmResources;
public static class ResPortolan
{
    public static Texture2D WindArrow { get; private set; } = null!;
    private static Texture2D defaultTexture = null!;

    private static readonly Dictionary<string, Texture2D> _decors   = [];
    private static readonly Dictionary<WindTypes, Texture2D> _winds = [];
    private static readonly Dictionary<ZoneTypes, Texture2D> _zones = [];

    public static void LoadResources()
    {
        LoadDecors();
        LoadWinds();
        LoadZones();
    }

    private static void LoadDecors()
    {
        // The keys are the names that LoadUtils.LoadDictionaryTextures returns for the decors
        // folder, and GetDecorTexture expects one of them as decorName.
        var dictTextures = LoadUtils.LoadDictionaryTextures(Path.Combine(GPaths.Portolan, "decors"));
        foreach (var pair in dictTextures)
        {
            _decors.Add(pair.Key, pair.Value);
        }
    }

    private static void LoadWinds()
    {
        // WindArrow stays null until this runs.
        WindArrow = LoadUtils.LoadTexture(Path.Combine(GPaths.Portolan, "textures", "wind_arrow.png"));

        // The wind textures are named after the wind types. Only these five types get an entry,
        // and GetWindTexture throws KeyNotFoundException for any other type.
        _winds.Add(WindTypes.Calm  , LoadUtils.LoadTexture(Path.Combine(GPaths.Portolan, "textures", "Calm.png")));
        _winds.Add(WindTypes.Breeze, LoadUtils.LoadTexture(Path.Combine(GPaths.Portolan, "textures", "Breeze.png")));
        _winds.Add(WindTypes.Fresh , LoadUtils.LoadTexture(Path.Combine(GPaths.Portolan, "textures", "Fresh.png")));
        _winds.Add(WindTypes.Strong, LoadUtils.LoadTexture(Path.Combine(GPaths.Portolan, "textures", "Strong.png")));
        _winds.Add(WindTypes.Storm , LoadUtils.LoadTexture(Path.Combine(GPaths.Portolan, "textures", "Storm.png")));
    }

    private static void LoadZones()
    {
        foreach (ZoneTypes type in Enum.GetValues(typeof(ZoneTypes)))
        {
            // Zone images come from the zones content folder rather than the portolan folder, and
            // each is named <ZoneType>.png.
            string path = Path.Combine(GPaths.Zones, type.ToString() + ".png");
            _zones.Add(type, LoadUtils.LoadTexture(path));
        }
    }

    public static Texture2D GetWindTexture(WindTypes windType) => _winds[windType];

    public static Dictionary<string, Texture2D> GetDecorTextures() => _decors;
    public static Texture2D GetDecorTexture(string decorName)
    {
        return _decors[decorName];
    }

    /// <summary>
    /// Every ZoneTypes value gets an entry during loading, so this returns false only before
    /// LoadResources has run.
    /// </summary>
    public static bool TryGetZoneTexture(ZoneTypes type, out Texture2D texture)
    {
        return _zones.TryGetValue(type, out texture);
    }
}
