/*
 * Keeps each hex cell's region, terrain, shore level, land number and sprites in TerraData's flat
 * row-major list, reaching a cell through Cell(coor) at index Y * NofCells.X + X. Land-mass types
 * live in the data's own dictionary, so edits made through Terra go straight into what is saved.
 * The cells of each land mass form a derived map held only here. That map is built from the cells'
 * land numbers when Terra is made, and must be rebuilt or replaced after land numbers change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Utils;

namespace HexTerra
{
    /**
     * Карта мира: гексагональная сетка с регионом, рельефом, номером земли, уровнем берега
     * и спрайтами рельефа в каждой ячейке.
     */
    public class Terra : HexMap
    {
        public TerraData Data { get; }

        /// <summary>
        /// The very dictionary held by Data, not a copy, so AddLandMass and ClearLandMasses change
        /// the saved data.
        /// </summary>
        public Dictionary<int, LandTypes> LandMassesTypes => Data.LandMassesTypes;

        /// <summary>
        /// Not part of TerraData; it is replaced as a whole, never merged.
        /// </summary>
        public Dictionary<int, HashSet<VecInt2>> LandMassesCells { get; private set; } = [];

        /// <summary>
        /// A TerraData without cells gets a full grid of ocean cells.
        /// </summary>
        public Terra(TerraData data) : base(data.MapData)
        {
            Data = data;
            // Rows go outer and columns inner, so the list order matches Cell's index: on a 12 by
            // 10 grid, cell (4, 3) is added at index 3 * 12 + 4 = 40.
            if (Data.Cells.Count == 0)
                for (int j = 0; j < NofCells.Y; j++)
                    for (int i = 0; i < NofCells.X; i++)
                        Data.Cells.Add(new TerraCellData { Coor = new VecInt2(i, j) });
            UpdateCellDatas();
        }

        private TerraCellData Cell(VecInt2 coor) => Data.Cells[coor.Y * NofCells.X + coor.X];

        public IEnumerable<TerraCellData> IterateCells() => Data.Cells;

        public Regions Region(VecInt2 coor) => Cell(coor).Region;
        public void SetRegion(VecInt2 coor, Regions region) => Cell(coor).Region = region;

        public Terrains Terrain(VecInt2 coor) => Cell(coor).Terrain;
        public void SetTerrain(VecInt2 coor, Terrains terrain) => Cell(coor).Terrain = terrain;

        /// <summary>
        /// Border falls in neither this set nor IsSeaRegion's.
        /// </summary>
        public bool IsLandRegion(VecInt2 coor) => Region(coor) is Regions.Shore or Regions.Land or Regions.GreatLand or Regions.MarshSwamp;
        public bool IsSeaRegion(VecInt2 coor) => Region(coor) is Regions.Ocean or Regions.Coastal;
        public bool IsLandTerrain(VecInt2 coor) => Terrain(coor) != Terrains.Sea;

        public bool IsPointInMap(Vector2 point) => CoorFromPoint(point) != VecInt2.None;

        public int ShoreLevel(VecInt2 coor) => Cell(coor).ShoreLevel;
        public void SetShoreLevel(VecInt2 coor, int level) => Cell(coor).ShoreLevel = level;

        public int LandNum(VecInt2 coor) => Cell(coor).LandNum;
        public void SetLandNum(VecInt2 coor, int landNum) => Cell(coor).LandNum = landNum;

        /// <summary>
        /// Dictionary.Add throws on a land number already present, so ClearLandMasses must come
        /// first when masses are renumbered.
        /// </summary>
        public void AddLandMass(int landNum, LandTypes landType) => LandMassesTypes.Add(landNum, landType);

        public void ClearLandMasses()
        {
            LandMassesTypes.Clear();
            LandMassesCells.Clear();
        }

        public void UpdateLandMasses(Dictionary<int, HashSet<VecInt2>> landMasses) => LandMassesCells = landMasses;

        /// <summary>
        /// An unknown land number gives an empty sequence instead of throwing.
        /// </summary>
        public IEnumerable<VecInt2> GetLandCells(int landNum) =>
            LandMassesCells.TryGetValue(landNum, out var cells) ? cells : [];

        /// <summary>
        /// Rebuilds the cells of each land mass from the cells' land numbers.
        /// </summary>
        public void UpdateCellDatas() =>
            LandMassesCells = Data.Cells.Where(c => c.LandNum > 0).GroupBy(c => c.LandNum)
                .ToDictionary(g => g.Key, g => g.Select(c => c.Coor).ToHashSet());

        /** Расстояние в милях между центрами соседних ячеек */
        public float MilesToNeibour(VecInt2 from, VecInt2 to)
        {
            Vector2 fromCenter = CellCenter(from);
            // The pixel offset is scaled per axis by the miles per pixel at the starting centre
            // only, then measured; neighbours 20 pixels apart along X give 20 times that scale's
            // X.
            return ((CellCenter(to) - fromCenter) * GetMilesInPixel(fromCenter)).Length();
        }

        public IEnumerable<TerrainSpriteData> GetTerrainSprites(VecInt2 coor) => Cell(coor).Sprites;
        public void ClearSpritesData(VecInt2 coor) => Cell(coor).Sprites.Clear();
        public void AddTerrainSprite(VecInt2 coor, TerrainSpriteData data) => Cell(coor).Sprites.Add(data);
        /// <summary>
        /// Remove finds the sprite by equality, which for this class, lacking its own Equals, means
        /// the same instance.
        /// </summary>
        public void DeleteTerrainSprite(TerrainSpriteData data, VecInt2 coor) => Cell(coor).Sprites.Remove(data);
        public void SetSpritesData(VecInt2 coor, List<TerrainSpriteData> data) => Cell(coor).Sprites = data;
    }
}
