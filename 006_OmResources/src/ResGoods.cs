/*
 * Loads a texture for each goods type that has a matching <GoodsType>.png in the goods folder and
 * serves those textures by type.
 */
using Godot;
using GodotUtils;
using System;
using System.Collections.Generic;
using System.IO;

namespace OmResources;
public static class ResGoods
{
    private static Dictionary<MechanicaMundi.GoodsTypes, Texture2D> _goodsTextures = [];

    public static void LoadResources()
    {
        foreach (MechanicaMundi.GoodsTypes goodsType in Enum.GetValues(typeof(MechanicaMundi.GoodsTypes)))
        {
            string pathToFile = Path.Combine(GPaths.Goods, goodsType.ToString() + ".png");

            // Types without a file get no entry, so GetTexture throws KeyNotFoundException for
            // them.
            if (File.Exists(pathToFile))
            {
                Texture2D goodsTexture = LoadUtils.LoadTexture(pathToFile);
                _goodsTextures.Add(goodsType, goodsTexture);
            }
        }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public static Dictionary<MechanicaMundi.GoodsTypes, Texture2D> GetTexturesDic() => _goodsTextures;

    public static Texture2D GetTexture(MechanicaMundi.GoodsTypes type) => _goodsTextures[type];
}
