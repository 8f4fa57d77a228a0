/*
 * Reads five word lists, one name per line, into hash sets from which other code draws bay,
 * continent, small continent, island and native names. LoadResources must run before the getters
 * return anything.
 */
using Godot;
using System.Collections.Generic;
using System.IO;

namespace OmResources;
public static class ResNames
{
    private static readonly HashSet<string> _bayNames = [];
    private static readonly HashSet<string> _continentNames = [];
    private static readonly HashSet<string> _smallContinentNames = [];
    private static readonly HashSet<string> _islandsNames = [];
    private static readonly HashSet<string> _nativeNames = [];

    public static void LoadResources()
    {
        // HashSet.Add ignores repeated lines, so each set holds distinct names, and calling
        // LoadResources again adds nothing new for unchanged files.
        foreach (var line in File.ReadAllLines(Path.Combine(GPaths.Names, "Bays.txt")))
        {
            _bayNames.Add(line);
        }

        foreach (var line in File.ReadAllLines(Path.Combine(GPaths.Names, "Continents.txt")))
        {
            _continentNames.Add(line);
        }

        foreach (var line in File.ReadAllLines(Path.Combine(GPaths.Names, "SmallContinents.txt")))
        {
            _smallContinentNames.Add(line);
        }

        foreach (var line in File.ReadAllLines(Path.Combine(GPaths.Names, "Islands.txt")))
        {
            _islandsNames.Add(line);
        }

        // Native names come from the natives folder, not the names folder.
        foreach (var line in File.ReadAllLines(Path.Combine(GPaths.Natives, "NativeNames.txt")))
        {
            _nativeNames.Add(line);
        }
    }

    /// <summary>
    /// The getters hand out the live sets, so changes made by one caller are seen by later callers.
    /// </summary>
    public static HashSet<string> GetNativeNames() => _nativeNames;
    public static HashSet<string> GetBayNames() => _bayNames;
    public static HashSet<string> GetContinentNames() => _continentNames;
    public static HashSet<string> GetSmallContinentNames() => _smallContinentNames;
    public static HashSet<string> GetIslandsNames() => _islandsNames;
}
