/*
 * Holds fixed colors for terrain backgrounds and wind strengths in two static lookup tables, plus
 * a five-entry palette in AdelantadoColors, and the two getters index those tables directly.
 */
using Godot;
using HexTerra;
using MechanicaMundi;
using System.Collections.Generic;

namespace OmResources;
public static class GColors
{
    /// <summary>
    /// Each color is parsed from a six-digit hex string, and only these six terrains have an entry.
    /// </summary>
    private static readonly Dictionary<Terrains, Color> BgColors = new()
    {
        { Terrains.Cordillera, new Color("cab58f") },
        { Terrains.Grassland , new Color("948f4a")},
        { Terrains.Сanebrake , new Color("636a46")},
        { Terrains.Desert    , new Color("fff8b0")},
        { Terrains.Moorland  , new Color("9c7f51")},
        { Terrains.Tundra    , new Color("807350")},
    };

    public static Color[] AdelantadoColors { get; } =
    [
        Colors.Black,
        Colors.DarkRed,
        Colors.DarkOliveGreen,
        Colors.NavyBlue,
        Colors.SaddleBrown
    ];

    private static readonly Dictionary<WindTypes, Color> WindColor = new()
    {
        [WindTypes.Calm] = Colors.Snow,
        [WindTypes.Breeze] = Colors.DarkBlue,
        [WindTypes.Fresh] = Colors.Yellow,
        [WindTypes.Strong] = Colors.Tomato,
        [WindTypes.Storm] = Colors.WebMaroon
    };

    /// <summary>
    /// Both getters throw KeyNotFoundException for a value that has no entry.
    /// </summary>
    public static Color GetBgTerrainColor(Terrains terrain) => BgColors[terrain];
    public static Color GetWindColor(WindTypes type) => WindColor[type];
}
