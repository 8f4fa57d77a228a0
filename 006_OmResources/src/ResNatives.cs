/*
 * Loads two native settlement textures, locusSettl.png and portolanSettl.png from the natives
 * folder. Both getters return null until LoadResources has run.
 */
using Godot;
using System.IO;

namespace OmResources;
public static class ResNatives
{

    private static Texture2D _defaultLocusSettlTex;
    private static Texture2D _defaultPortolanSettlTex;
    public static void LoadResources()
    {
        _defaultLocusSettlTex = GodotUtils.LoadUtils.LoadTexture(Path.Combine(GPaths.Natives, "locusSettl.png"));
        _defaultPortolanSettlTex = GodotUtils.LoadUtils.LoadTexture(Path.Combine(GPaths.Natives, "portolanSettl.png"));
    }

    public static Texture2D GetLocusNativeSettlTexture() => _defaultLocusSettlTex;
    public static Texture2D GetPortolanNativeSettlTexture() => _defaultPortolanSettlTex;
}
