/*
 * Reads every file under the chosen language folder into one dictionary keyed by the file's
 * relative path, and every GetText overload queries that dictionary.
 */
using Godot;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace OmResources;
public static partial class ResLocales
{
    private static Dictionary<string, string> _allTexts = [];

    private const char SEPARATOR = '/';

    public static void LoadTexts(string language)
    {
        string path = System.IO.Path.Combine(GPaths.Locales, language);

        foreach (var file in System.IO.Directory.GetFiles(path, "*.*", System.IO.SearchOption.AllDirectories))
        {
            string relativePath = System.IO.Path.GetRelativePath(path, file);
            // The extension is dropped and separators become slashes, so
            // Locales/en/events/Storm/title.txt becomes events/Storm/title. A later load keeps
            // earlier keys and overwrites equal ones.
            string keyPath = System.IO.Path.ChangeExtension(relativePath, null).Replace(System.IO.Path.DirectorySeparatorChar, SEPARATOR);

            string content = System.IO.File.ReadAllText(file);

            _allTexts[keyPath] = content;
        }
    }

    public static string GetText(params object[] keys) => GetText(GetKey(keys));
} 	
