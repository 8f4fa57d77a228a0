/*
 * Builds a flag, a pennon and a banner texture for each nation folder. A shared default texture
 * stands in for any missing image or unknown nation name. LoadResources fills ListOfNations and
 * three dictionaries keyed by folder name, and the getters read those dictionaries.
 */
using Godot;
using GodotUtils;
using System.Collections.Generic;
using System.IO;

namespace OmResources;
public static class ResNation
{
    public static List<string> ListOfNations { get; private set; } = [];
    private static readonly Dictionary<string, Texture2D> _flags = [];
    private static readonly Dictionary<string, Texture2D> _pennons = [];
    private static readonly Dictionary<string, Texture2D> _banners = [];

    private static Texture2D defaultTexture;

    public static void LoadResources()
    {
        // The default must load first, because every per-nation texture starts from it.
        defaultTexture = LoadUtils.LoadTexture(Path.Combine(GPaths.Nations, "default_texture.png"));

        // Each name that DirUtils.GetFolderNames returns for the nations path counts as a nation,
        // whose images are read from <nation>/flags/.
        var nations = Utils.DirUtils.GetFolderNames(GPaths.Nations);
        foreach (var nation in nations)
        {
            ListOfNations.Add(nation);

            Texture2D flag = defaultTexture;
            Texture2D banner = defaultTexture;
            Texture2D pennon = defaultTexture;

            var flagPath = Path.Combine(GPaths.Nations, nation, "flags", "flag.png");
            var pennonPath = Path.Combine(GPaths.Nations, nation, "flags", "pennon.png");
            var bannerPath = Path.Combine(GPaths.Nations, nation, "flags", "banner.png");

            if (File.Exists(flagPath)) flag = LoadUtils.LoadTexture(flagPath);
            if (File.Exists(pennonPath)) pennon = LoadUtils.LoadTexture(pennonPath);
            if (File.Exists(bannerPath)) banner = LoadUtils.LoadTexture(bannerPath);

            // Dictionary.Add throws on a repeated nation, so a second LoadResources call throws
            // after adding duplicates to ListOfNations.
            _flags.Add(nation, flag);
            _pennons.Add(nation, pennon);
            _banners.Add(nation, banner);
        }
    }

    /// <summary>
    /// Before loading, every getter returns defaultTexture, which is still null at that point.
    /// </summary>
    public static Texture2D GetFlag(string nationName)
    {
        if (_flags.TryGetValue(nationName, out var flag)) return flag;
        return defaultTexture;
    }

    public static Texture2D GetPennon(string nationName)
    {
        if (_pennons.TryGetValue(nationName, out var pennon)) return pennon;
        return defaultTexture;
    }

    public static Texture2D GetBanner(string nationName)
    {
        if (_banners.TryGetValue(nationName, out var banner)) return banner;
        return defaultTexture;
    }
}
