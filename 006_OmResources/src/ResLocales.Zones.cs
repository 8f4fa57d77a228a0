/*
 * Looks up zone texts under the zones/ prefix of the joined keys.
 */
namespace OmResources;
public static partial class ResLocales
{
    public static string GetZoneText(params object[] keys) => GetText($"zones/{GetKey(keys)}");
}
