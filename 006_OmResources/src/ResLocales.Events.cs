/*
 * Prefixes the joined keys with events/ or notices/ before the text lookup.
 */
namespace OmResources;
public static partial class ResLocales
{
    public static string GetEventText(params object[] keys) => GetText($"events/{GetKey(keys)}");
    public static string GetNoticeText(params object[] keys) => GetText($"notices/{GetKey(keys)}");
}
