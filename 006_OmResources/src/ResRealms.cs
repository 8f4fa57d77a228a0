/*
 * Loads, for each realm folder, a flag, an icon and a settlement texture, plus a set of settlement
 * names from SettlNames.txt. Missing images fall back to a shared default texture. For unknown
 * realm names, the getters fall back to that texture or to an empty set. LoadResources must run
 * once before any getter is useful.
 */
using Godot;
using GodotUtils;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OmResources;
public static class ResRealms
{
    private static readonly List<string> _listOfRealms = [];
    private static readonly Dictionary<string, Texture2D> _flags = [];
    private static readonly Dictionary<string, Texture2D> _icons = [];
    private static readonly Dictionary<string, Texture2D> _settlTextures = [];
    private static readonly Dictionary<string, HashSet<string>> _settlNames = [];

    private static Texture2D defaultTexture;

    public static void LoadResources()
    {
        // This loads before the loop, because every realm texture starts from it.
        defaultTexture = LoadUtils.LoadTexture(Path.Combine(GPaths.Realms, "default_texture.png"));

        var realms = Utils.DirUtils.GetFolderNames(GPaths.Realms);
        foreach (var realm in realms)
        {
            _listOfRealms.Add(realm);

            Texture2D flag = defaultTexture;
            Texture2D icon = defaultTexture;
            Texture2D settlement = defaultTexture;

            var flagPath = Path.Combine(GPaths.Realms, realm, "flag.png");
            var iconPath = Path.Combine(GPaths.Realms, realm, "icon.png");
            var settlementPath = Path.Combine(GPaths.Realms, realm, "settlement.png");

            if (File.Exists(flagPath)) flag = LoadUtils.LoadTexture(flagPath);
            if (File.Exists(iconPath)) icon = LoadUtils.LoadTexture(iconPath);
            if (File.Exists(settlementPath)) settlement = LoadUtils.LoadTexture(settlementPath);

            _flags.Add(realm, flag);
            _settlTextures.Add(realm, settlement);
            _icons.Add(realm, icon);

            _settlNames.Add(realm, []);
            // Unlike the images, SettlNames.txt has no fallback, so File.ReadAllLines throws if a
            // realm folder lacks the file. Repeated lines collapse into one entry in the set.
            var settlNames = File.ReadAllLines(Path.Combine(GPaths.Realms, realm, "SettlNames.txt"));
            foreach (var settlName in settlNames)
            {
                _settlNames[realm].Add(settlName);
            }
        }
    }

    public static Texture2D GetFlagTex(string realmName)
    {
        if (_flags.TryGetValue(realmName, out var tex)) return tex;
        return defaultTexture;
    }

    public static Texture2D GetIconTex(string realmName)
    {
        if (_icons.TryGetValue(realmName, out var tex)) return tex;
        return defaultTexture;
    }

    public static Texture2D GetSettlementTex(string realmName)
    {
        if (_settlTextures.TryGetValue(realmName, out var tex)) return tex;
        return defaultTexture;
    }

    /// <summary>
    /// A known realm yields its live set, while an unknown one gets a new empty set, so anything
    /// added to that set is lost.
    /// </summary>
    public static HashSet<string> GetSettlNames(string realmName)
    {
        if (_settlNames.TryGetValue(realmName, out var names)) return names;
        return [];
    }

    /// <summary>
    /// ToList returns a copy, so callers cannot change the stored list.
    /// </summary>
    public static List<string> GetListOfRealms()
    {
        return _listOfRealms.ToList();
    }
}
