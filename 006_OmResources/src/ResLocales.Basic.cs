/*
 * Shared ResLocales helpers that join key parts into a slash path and look that path up in the
 * loaded texts.
 */
using System.Collections.Generic;
using System.Text;

namespace OmResources;
public static partial class ResLocales
{
    private static string GetText(string keyPath)
    {
        // A missing key yields MISSING: plus the path instead of throwing.
        return _allTexts.GetValueOrDefault(keyPath, $"MISSING: {keyPath}");
    }

    private static string GetKey(params object[] keys)
    {
        StringBuilder sb = new StringBuilder();

        foreach (var key in keys)
        {
            sb.Append(key).Append(SEPARATOR);
        }

        // Удаляем последний лишний слэш перед финальной сборкой
        if (sb.Length > 0) sb.Length--;
        return sb.ToString();
    }

}
