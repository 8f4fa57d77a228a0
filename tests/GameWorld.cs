using Headless;
using MechanicaMundi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// The shipped configs, loaded once as the game does at launch, and new games on a copy of the
/// shipped world, so that the settings written at load and the autosaves go to a temporary folder.
/// </summary>
internal static class GameWorld
{
    public static readonly string Root;

    static GameWorld()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "CONFIGS"))) dir = dir.Parent!;
        Root = dir.FullName;
        Configs.LoadConfigs(Path.Combine(Root, "CONFIGS"));
    }

    public static string BakedMundos(string folder) => Path.Combine(folder, "baked_mundos");
    public static string Autosaves(string folder) => Path.Combine(folder, "autosaves");

    public static HeadlessGame NewGame(out string folder, TextWriter? output = null)
    {
        folder = Path.Combine(Path.GetTempPath(), "mundi-tests", Guid.NewGuid().ToString("N"));
        var world = Path.Combine(BakedMundos(folder), "Caribe");
        Directory.CreateDirectory(world);
        foreach (var file in Directory.GetFiles(Path.Combine(Root, "MUNDOS/baked_mundos/Caribe")))
            File.Copy(file, Path.Combine(world, Path.GetFileName(file)));
        return Load(folder, world, output);
    }

    public static HeadlessGame Load(string folder, string mundiPath, TextWriter? output = null)
    {
        var view = new ConsoleImagoMundi(Autosaves(folder), output ?? TextWriter.Null);
        var game = new HeadlessGame(mundiPath, BakedMundos(folder), view);
        view.Mundi = game.Mundi;
        return game;
    }
}
