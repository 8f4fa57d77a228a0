/*
 * Loads ship and modifier textures into static dictionaries and returns them by key. Each getter
 * indexes its dictionary directly, so LoadResources must run first, and a missing key throws
 * KeyNotFoundException.
 */
using GodotUtils;
using MechanicaMundi;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OmResources;

public static class ResUnits
{
    private static Dictionary<ShipTypes, Godot.Texture2D> ShipIcons { get; set; } = [];
    private static Dictionary<ShipTypes, Godot.Texture2D> PortolanShips { get; set; } = [];
    private static Dictionary<string, Godot.Texture2D> ModifierIcons { get; set; } = [];
    public static void LoadResources()
    {
        LoadShipRes();
        LoadModifiersTextures();
    }
    private static void LoadShipRes()
    {
        // Every ShipTypes value needs a folder named after it that holds Icon.png and
        // PortolanShip.png.
        foreach (var shipType in Enum.GetValues<ShipTypes>())
        {
            var shipName = shipType.ToString();
            string shipIcon = Path.Combine(GPaths.ShipTypes, shipName, "Icon.png");
            ShipIcons.Add(shipType, LoadUtils.LoadTexture(shipIcon));

            string portolanShip = Path.Combine(GPaths.ShipTypes, shipName, "PortolanShip.png");
            PortolanShips.Add(shipType, LoadUtils.LoadTexture(portolanShip));
        }
    }
    private static void LoadModifiersTextures()
    {
        // Only png files directly inside the modifiers folder are read, each keyed by its file
        // name without extension, so X.png is stored under "X".
        foreach (var file in Directory.GetFiles(GPaths.Modifiers, "*.png").Select(Path.GetFileNameWithoutExtension).ToArray())
        {
            ModifierIcons.Add(file, LoadUtils.LoadTexture(Path.Combine(GPaths.Modifiers, file + ".png")));
        }
    }
    public static Godot.Texture2D GetShipIcon(ShipTypes shipType) { return ShipIcons[shipType]; }
    public static Godot.Texture2D GetPortolanShip(ShipTypes shipType) { return PortolanShips[shipType]; }
    public static Godot.Texture2D GetModifierIcon(string modName) { return ModifierIcons[modName]; }
}
