/*
 * Plain JSON shapes for the hex map: a terrain sprite, one cell, and the whole map with its cells
 * and land-mass types. Terra wraps a TerraData and edits it in place.
 */
using System.Collections.Generic;
using System.Numerics;
using Newtonsoft.Json;
using Utils;

namespace HexTerra
{
    public class TerrainSpriteData
    {
        [JsonProperty] public Terrains Terrain { get; set; }
        /** Имя текстуры без расширения */
        [JsonProperty] public string TextureName { get; set; }
        /** Позиция на карте в пикселях */
        [JsonProperty] public Vector2 Position { get; set; }
        /** Доля ширины ячейки */
        [JsonProperty] public float Scale { get; set; } = 1;

        [JsonConstructor]
        public TerrainSpriteData() { }
    }

    public class TerraCellData
    {
        [JsonProperty] public VecInt2 Coor { get; set; }
        /// <summary>
        /// A fresh cell is open ocean with sea terrain, shore level 0 and land number 0, which
        /// Terra's grouping treats as belonging to no land mass.
        /// </summary>
        [JsonProperty] public Regions Region { get; set; } = Regions.Ocean;
        [JsonProperty] public Terrains Terrain { get; set; } = Terrains.Sea;
        [JsonProperty] public int ShoreLevel { get; set; }
        [JsonProperty] public int LandNum { get; set; }
        [JsonProperty] public List<TerrainSpriteData> Sprites { get; set; } = [];

        [JsonConstructor]
        public TerraCellData() { }
    }

    public class TerraData
    {
        [JsonProperty] public MapData MapData { get; set; } = new();
        /** Ячейки по строкам: индекс = Y * NofCells.X + X */
        [JsonProperty] public List<TerraCellData> Cells { get; set; } = [];
        /// <summary>
        /// Keyed by the land numbers that cells carry.
        /// </summary>
        [JsonProperty] public Dictionary<int, LandTypes> LandMassesTypes { get; set; } = [];

        [JsonConstructor]
        public TerraData() { }
    }
}
