/*
 * Holds settlement textures and configs for each settlement type: locus and portolan texture sets,
 * plus configs for locus settlements. Each set is keyed by type and then by file name.
 * LoadResources loads the default texture first, then the textures, then the configs. The getters
 * read these nested dictionaries and fall back to defaults when a name is missing.
 */
using Godot;
using GodotUtils;
using MechanicaMundi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utils;

namespace OmResources;
public static class ResSettlements
{
    private static readonly Dictionary<SettlTypes, Dictionary<string, Texture2D>> LocusTextures = new();
    private static readonly Dictionary<SettlTypes, Dictionary<string, Texture2D>> PortolanTextures = new();
    private static readonly Dictionary<SettlTypes, Dictionary<string, SettlCfg>> SettlConfigs = new();

    private static Texture2D defaultTexture = null!;

    public static void LoadResources()
    {
        // The default must exist before LoadTextures runs, because LoadTextures uses it to fill
        // empty types.
        defaultTexture = LoadUtils.LoadTexture(Path.Combine(GPaths.Settlements, "default.png"));

        LoadTextures();
        LoadConfigs();
    }

    private static void LoadTextures()
    {
        var types = Enum.GetValues(typeof(SettlTypes));
        foreach (SettlTypes type in types)
        {
            var locusTextures = LoadUtils.LoadDictionaryTextures(Path.Combine(GPaths.Settlements, "locus_settlements", type.ToString()));
            // A type whose folder yields no textures gets a single defaultTexture entry. This
            // keeps every inner dictionary non-empty, which the ElementAt(0) fallbacks rely on.
            if (locusTextures.Count == 0) locusTextures.Add("defaultTexture", defaultTexture);
            LocusTextures.Add(type, locusTextures);

            var portolanTextures = LoadUtils.LoadDictionaryTextures(Path.Combine(GPaths.Settlements, "portolan_settlements", type.ToString()));
            if (portolanTextures.Count == 0) portolanTextures.Add("defaultTexture", defaultTexture);
            PortolanTextures.Add(type, portolanTextures);
        }
    }

    private static void LoadConfigs()
    {
        var types = Enum.GetValues(typeof(SettlTypes));
        foreach (SettlTypes type in types)
        {
            Dictionary<string, SettlCfg> dictionary = [];

            string locSettlPath = Path.Combine(GPaths.Settlements, "locus_settlements", type.ToString());

            // Configs are read only from locus folders. A missing folder leaves an empty
            // dictionary, but the type is still added.
            if (Directory.Exists(locSettlPath))
            {
                var files = DirUtils.GetFilePathes(locSettlPath, "*.cfg");

                foreach (var file in files)
                {
                    string content = File.ReadAllText(file);
                    SettlCfg stlCfg = JsonUtils.Deserialize<SettlCfg>(content);
                    // The key is the file name without .cfg, so town.cfg is stored under town.
                    dictionary.Add(Path.GetFileNameWithoutExtension(file), stlCfg);
                }
            }

            SettlConfigs.Add(type, dictionary);
        }
    }

    public static SettlCfg GetSettlCfg(SettlTypes type, string name)
    {
        if (SettlConfigs.ContainsKey(type) && SettlConfigs[type].ContainsKey(name))
        {
            return SettlConfigs[type][name];
        }
        else
        {
            // An unknown type or name yields a new default SettlCfg instead of throwing.
            return new SettlCfg();
        }

    }

    public static Dictionary<string, Texture2D> GetLocusTextures(SettlTypes settlType) => LocusTextures[settlType];
    public static Texture2D GetLocusTexture(SettlTypes settlType, string texName)
    {
        if (LocusTextures[settlType].TryGetValue(texName, out Texture2D texture))
        {
            return texture;
        }

        // An unknown name falls back to the first entry in enumeration order, and for a type with
        // an empty folder that entry is defaultTexture. Before LoadResources has run, the outer
        // lookup throws KeyNotFoundException.
        return LocusTextures[settlType].ElementAt(0).Value;
    }

    public static Dictionary<string, Texture2D> GetPortolanTextures(SettlTypes settlType) => PortolanTextures[settlType];
    public static Texture2D GetPortolanTexture(SettlTypes settlType, string texName)
    {
        if (PortolanTextures[settlType].TryGetValue(texName, out Texture2D texture))
        {
            return texture;
        }

        return PortolanTextures[settlType].ElementAt(0).Value;
    }
}
