/*
 * Works out, once in a static constructor, the absolute folders that the game reads content,
 * worlds, configs and screenshots from. The base folders are set first, based on whether the build
 * has the release feature. Every subfolder is then derived from ContentFolder or MundosFolder
 * through GlContentPath and GlMundosPath. The resource loaders combine file names onto these
 * fields.
 */
using Godot;
using System.IO;

namespace OmResources;
public static class GPaths
{

    /// <summary>
    /// The null! initializer suppresses nullable warnings, and the static constructor assigns every
    /// field here except Test.
    /// </summary>
    public static readonly string ContentFolder = null!;
    public static readonly string MundosFolder = null!;

    public static readonly string Screenshots = null!;


    public static readonly string ConfigsFolder = null!;
    public static readonly string Blanks       = null!;

    public static readonly string Mundos          = null!;
    public static readonly string MundosTemplates = null!;
    public static readonly string BakedMundos     = null!;
    public static readonly string Autosaves        = null!;

    public static readonly string PortolanTerrain   = null!;
    public static readonly string LocusTerrain      = null!;
    public static readonly string Nations          = null!;
    public static readonly string Realms            = null!;
    public static readonly string Natives           = null!;
    public static readonly string Names             = null!;
    public static readonly string Settlements         = null!;
    public static readonly string ShipTypes        = null!;
    public static readonly string Modifiers        = null!;
    public static readonly string Zones             = null!;
    public static readonly string Portolan          = null!;
    public static readonly string Goods             = null!;
    public static readonly string Events            = null!;
    public static readonly string Notices           = null!;
    public static readonly string Locales            = null!;

    public static readonly string Test = "res://test/";

    static GPaths()
    {
        // In a release build the folders sit directly under the process working directory, because
        // Path.GetFullPath resolves relative paths against it.
        if (OS.HasFeature("release"))
        {
            Screenshots = Path.GetFullPath("screenshots");

            ContentFolder = Path.GetFullPath("CONTENT");
            MundosFolder  = Path.GetFullPath("MUNDOS");

            ConfigsFolder = Path.GetFullPath("CONFIGS");
        }
        else
        {
            // Otherwise they are one level up, so a working directory of /game/bin gives
            // /game/CONTENT for ContentFolder.
            Screenshots = Path.GetFullPath("../screenshots");

            ContentFolder = Path.GetFullPath("../CONTENT");
            MundosFolder  = Path.GetFullPath("../MUNDOS");

            ConfigsFolder = Path.GetFullPath("../CONFIGS");
        }


        // These calls must follow the branch above, because GlMundosPath and GlContentPath read
        // MundosFolder and ContentFolder, which are null until then.
        Blanks         = GlMundosPath("blanks/");

        Mundos         = GlMundosPath("mundos/");
        MundosTemplates = GlMundosPath("templates/");
        BakedMundos = GlMundosPath("baked_mundos/");
        Autosaves = GlMundosPath("autosaves/");

        Portolan        = GlContentPath("portolan/");
        PortolanTerrain = GlContentPath("terrain/portolan_terrain/");
        LocusTerrain    = GlContentPath("terrain/locus_terrain/");
        Nations         = GlContentPath("nations/");
        Realms          = GlContentPath("realms/");
        Natives         = GlContentPath("natives/");
        Names           = GlContentPath("names/");
        Settlements      = GlContentPath("settlements/");
        Goods           = GlContentPath("goods/");
        Events          = GlContentPath("events/");
        Notices         = GlContentPath("notices/");
        Locales          = GlContentPath("locales/");
        ShipTypes       = GlContentPath("units/ships/");
        Modifiers       = GlContentPath("modifires/");
        Zones           = GlContentPath("zones/");
    }

    public static string GlContentPath(string folderName) => ProjectSettings.GlobalizePath(Path.Combine(ContentFolder, folderName));
    public static string GlMundosPath(string folderName) => ProjectSettings.GlobalizePath(Path.Combine(MundosFolder, folderName));

}
