/*
 * Rebuilds derived map data after edits. RecalcRegions resets and recomputes which cells are
 * border, shore and coastal, and RecalcShoreLevels grades land cells 1 to 4 by distance from the
 * shore. RecalcLands then flood-fills those grades into numbered land masses classed as continent,
 * small continent, large island or island. RecalcShoreLevels fills the four ShoreLevel sets and
 * RecalcLands copies them, so the two must run in that order, as RecalcRegions does before asking
 * Terra to update its cell data. The sprite and terrain helpers pass straight through to Terra,
 * except that UpdateTerrain also clears the cell's sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HexTerra
{
    /**
     * Класс содержит алгоритмы для обновления рельефа и ббоснования по 
     * различным событиям редактирования карты. 
     */

    public class TerraEditor
    {
        private readonly Terra Terra;

        /// <summary>
        /// Cell sets by shore level. Level 4 holds Land cells that touch neither a Shore cell nor a
        /// level-2 cell. Only RecalcShoreLevels writes these sets; RecalcLands works on copies.
        /// </summary>
        private readonly HashSet<Utils.VecInt2> ShoreLevel1 = new();
        private readonly HashSet<Utils.VecInt2> ShoreLevel2 = new();
        private readonly HashSet<Utils.VecInt2> ShoreLevel3 = new();
        private readonly HashSet<Utils.VecInt2> ShoreLevel4 = new();

        public TerraEditor(Terra terra)
        {
            Terra = terra;
        }
        
        /// <summary>
        /// Recalculation of region based on map borders.
        /// </summary>
        public void RecalcRegions()
        {
            foreach (var cellData in Terra.IterateCells())
            {
                // Cells on the outer columns and rows become Border, and UpdateRegion never
                // changes that region again.
                if (cellData.Coor.X == 0 || cellData.Coor.X == Terra.NofCells.X - 1) UpdateRegion(cellData.Coor, Regions.Border);

                if (cellData.Coor.Y == 0 || cellData.Coor.Y == Terra.NofCells.Y - 1) UpdateRegion(cellData.Coor, Regions.Border);
                
                // Coastal and Shore are derived regions, so they are reset to Ocean and Land here
                // and rebuilt in the second pass. Without this, shore marks left by an earlier
                // edit would remain after the land behind them is gone.
                if (cellData.Region == Regions.Coastal) UpdateRegion(cellData.Coor, Regions.Ocean);

                if (cellData.Region == Regions.Shore) UpdateRegion(cellData.Coor, Regions.Land);
            }

            // Each Land cell touching a Coastal or Ocean cell becomes Shore, and that water cell
            // becomes Coastal. Border neighbours do not count as water here, so land along the map
            // edge is not marked Shore by the edge alone.
            foreach (var cellData in Terra.IterateCells())
            {
                if (cellData.Region == Regions.Land)
                {
                    foreach (var neib_coor in Terra.GetNeighbours(cellData.Coor))
                    {
                        var neib_cell_region = Terra.Region(neib_coor);

                        if (neib_cell_region == Regions.Coastal || neib_cell_region == Regions.Ocean)
                        {
                            UpdateRegion(cellData.Coor, Regions.Shore);
                            UpdateRegion(neib_coor, Regions.Coastal);
                        }
                    }
                }
            }

            // Shore levels need the finished regions, and land numbering needs the shore levels.
            RecalcShoreLevels();
            RecalcLands();
            UpdateCellDatas();
        }

        private void RecalcShoreLevels()
        {
            ShoreLevel1.Clear();
            ShoreLevel2.Clear();
            ShoreLevel3.Clear();
            ShoreLevel4.Clear();
            
            foreach (var cellData in Terra.IterateCells())
            {
                // LandNum is zeroed for every cell here. RecalcLands relies on this when it tests
                // neighbours for LandNum > 0.
                cellData.ShoreLevel = 0;
                cellData.LandNum = 0;
                
                if (cellData.Region == Regions.Shore)
                {
                    ShoreLevel1.Add(cellData.Coor);
                    cellData.ShoreLevel = 1;
                }

                if (cellData.Region == Regions.Land)
                {
                    ShoreLevel4.Add(cellData.Coor);
                    cellData.ShoreLevel = 4;
                }
            }

            // Land next to a Shore cell drops from level 4 to 2, then land next to a level-2 cell
            // drops to 3, and the rest stays at 4. For example, a Land cell two steps inland,
            // behind one level-2 cell, ends at 3.
            foreach (var level1_coor in ShoreLevel1)
            {
                foreach (var neib_coor in Terra.GetNeighbours(level1_coor))
                {
                    if (ShoreLevel4.Contains(neib_coor))
                    {
                        ShoreLevel4.Remove(neib_coor);
                        ShoreLevel2.Add(neib_coor);
                        Terra.SetShoreLevel(neib_coor, 2);
                    }
                }
            }

            foreach (var level2_coor in ShoreLevel2)
            {
                foreach (var neib_coor in Terra.GetNeighbours(level2_coor))
                {
                    if (ShoreLevel4.Contains(neib_coor))
                    {
                        ShoreLevel4.Remove(neib_coor);
                        ShoreLevel3.Add(neib_coor);
                        Terra.SetShoreLevel(neib_coor, 3);
                    }
                }
            }
        }
        /// <summary>
        /// Terrain is checked against the cell's new region after the region changes. A Border
        /// cell keeps its region, and its terrain follows it.
        /// </summary>
        public void UpdateRegion(Utils.VecInt2 coor, Regions region)
        {
            // Border is sticky: a Border cell keeps its region, but its terrain is still brought
            // in line below.
            if (Terra.Region(coor) != Regions.Border) Terra.SetRegion(coor, region);

            // The two checks keep terrain consistent with the region. Land terrain off land
            // becomes Sea, other terrain on land becomes Plain, and each change clears the cell's
            // sprites.
            if (Terra.IsLandRegion(coor) && !Terra.IsLandTerrain(coor))
            {
                UpdateTerrain(coor, Terrains.Plain);
            }

            if (!Terra.IsLandRegion(coor) && Terra.IsLandTerrain(coor))
            {
                UpdateTerrain(coor, Terrains.Sea);
            }
        }

        public void UpdateTerrain(Utils.VecInt2 coor, Terrains terrain)
        {
            Terra.SetTerrain(coor, terrain);
            ClearSpritesData(coor);
        }


        public void UpdateLandMasses()
        {
            // Groups coordinates by land number. Cells with number 0 belong to no mass and are
            // left out.
            var territories = new Dictionary<int, HashSet<Utils.VecInt2>>();
            
            foreach (var cellData in Terra.IterateCells())
            {
                if (cellData.LandNum > 0)
                {
                    if (territories.TryGetValue(cellData.LandNum, out var territory))
                        territory.Add(cellData.Coor);
                    else
                        territories[cellData.LandNum] = [cellData.Coor];
                }
            }
            
            Terra.UpdateLandMasses(territories);
        }
        
        /**
        * Update cells with Land Mass.
        */
        public void RecalcLands()
        {
            Terra.ClearLandMasses();

            // The fills remove cells as they claim them, so they work on copies and the fields
            // stay intact.
            var levels = new Dictionary<int, HashSet<Utils.VecInt2>>
            {
                [4] = [.. ShoreLevel4],
                [3] = [.. ShoreLevel3],
                [2] = [.. ShoreLevel2],
                [1] = [.. ShoreLevel1]
            };

            // Order matters. Each fill claims cells of all lower levels it reaches, so a mass
            // takes the type of the highest level it contains, and later fills see only what
            // earlier ones left.
            FindContinents(levels);
            FindSmallContinents(levels);
            FindLargeIslands(levels);

            HashSet<Utils.VecInt2> visited = [];
            var smallIslands = new List<List<Utils.VecInt2>>();

            // Shore cells still unclaimed here touch no level-2, level-3 or level-4 cell. They are
            // grouped into connected runs by breadth-first search.
            foreach (Utils.VecInt2 island in levels[1])
            {
                if (visited.Contains(island)) continue;

                var islandTiles = new List<Utils.VecInt2>();
                Queue<Utils.VecInt2> queue = new();
                queue.Enqueue(island);
                visited.Add(island);

                while (queue.Count > 0)
                {
                    var tile = queue.Dequeue();
                    islandTiles.Add(tile);

                    foreach (var neib_coor in Terra.GetNeighbours(tile))
                    {
                        if (levels[1].Contains(neib_coor) && !visited.Contains(neib_coor))
                        {
                            visited.Add(neib_coor);
                            queue.Enqueue(neib_coor);
                        }
                    }
                }

                smallIslands.Add(islandTiles);
            }

            // A run that touches an already numbered cell, such as shore claimed by a fill, joins
            // that mass; otherwise it becomes a new Island. Only the first numbered neighbour
            // found is used.
            foreach (var islandTiles in smallIslands)
            {
                int adjacentLandMassNum = 0;

                foreach (var tile in islandTiles)
                {
                    foreach (var neighbor in Terra.GetNeighbours(tile))
                    {
                        int neighborLandNum = Terra.LandNum(neighbor);

                        if (neighborLandNum > 0)
                        {
                            adjacentLandMassNum = neighborLandNum;
                            break;
                        }
                    }

                    if (adjacentLandMassNum > 0)
                        break;
                }

                if (adjacentLandMassNum > 0)
                {
                    foreach (var tile in islandTiles)
                        Terra.SetLandNum(tile, adjacentLandMassNum);
                }
                else
                {
                    // New numbers follow the count of registered masses, so each AddLandMass gets
                    // the next number.
                    int newLandMassNum = Terra.LandMassesTypes.Count + 1;
                    Terra.AddLandMass(newLandMassNum, LandTypes.Island);

                    foreach (var tile in islandTiles)
                        Terra.SetLandNum(tile, newLandMassNum);
                }
            }
        }

        /// <summary>
        /// Находим все континенты.
        /// </summary>
        /// <param name="levels"></param>
        private void FindContinents(Dictionary<int, HashSet<Utils.VecInt2>> levels)
        {
            // Each loop seeds a new continent from a remaining level-4 cell and spreads through
            // levels 4, 3 and 2. Level-1 cells are numbered but not enqueued, so the fill stops at
            // the shoreline instead of running along it to other land.
            while (levels[4].Count > 0)
            {
                int landNum = Terra.LandMassesTypes.Count + 1;
                Terra.AddLandMass(landNum, LandTypes.Continent);
                var startCoor = levels[4].First();
                Queue<Utils.VecInt2> queue = new();
                queue.Enqueue(startCoor);
                levels[4].Remove(startCoor);
                Terra.SetLandNum(startCoor, landNum);

                while (queue.Count > 0)
                {
                    var coor = queue.Dequeue();

                    foreach (var neib_coor in Terra.GetNeighbours(coor))
                    {
                        if (levels[4].Contains(neib_coor))
                        {
                            queue.Enqueue(neib_coor);
                            levels[4].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                        else if (levels[3].Contains(neib_coor))
                        {
                            queue.Enqueue(neib_coor);
                            levels[3].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                        else if (levels[2].Contains(neib_coor))
                        {
                            queue.Enqueue(neib_coor);
                            levels[2].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                        else if (levels[1].Contains(neib_coor))
                        {
                            levels[1].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                    }
                }
            }
        }

        private void FindSmallContinents(Dictionary<int, HashSet<Utils.VecInt2>> levels)
        {
            // Runs after FindContinents, so any level-3 cell left here has no path through levels
            // 2 to 4 to level-4 land. The fill is the same, without level 4.
            while (levels[3].Count > 0)
            {
                int landNum = Terra.LandMassesTypes.Count + 1;
                Terra.AddLandMass(landNum, LandTypes.SmallContinent);
                var startCoor = levels[3].First();
                Queue<Utils.VecInt2> queue = new();
                queue.Enqueue(startCoor);
                levels[3].Remove(startCoor);
                Terra.SetLandNum(startCoor, landNum);

                while (queue.Count > 0)
                {
                    var coor = queue.Dequeue();

                    foreach (var neib_coor in Terra.GetNeighbours(coor))
                    {
                        if (levels[3].Contains(neib_coor))
                        {
                            queue.Enqueue(neib_coor);
                            levels[3].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                        else if (levels[2].Contains(neib_coor))
                        {
                            queue.Enqueue(neib_coor);
                            levels[2].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                        else if (levels[1].Contains(neib_coor))
                        {
                            levels[1].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                    }
                }
            }
        }

        private void FindLargeIslands(Dictionary<int, HashSet<Utils.VecInt2>> levels)
        {
            // The last of the fills. Remaining level-2 cells are cut off from levels 3 and 4, and
            // their masses become LargeIsland.
            while (levels[2].Count > 0)
            {
                int landNum = Terra.LandMassesTypes.Count + 1;
                Terra.AddLandMass(landNum, LandTypes.LargeIsland);
                var startCoor = levels[2].First();
                Queue<Utils.VecInt2> queue = new();
                queue.Enqueue(startCoor);
                levels[2].Remove(startCoor);
                Terra.SetLandNum(startCoor, landNum);

                while (queue.Count > 0)
                {
                    var coor = queue.Dequeue();

                    foreach (var neib_coor in Terra.GetNeighbours(coor))
                    {
                        if (levels[2].Contains(neib_coor))
                        {
                            queue.Enqueue(neib_coor);
                            levels[2].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                        else if (levels[1].Contains(neib_coor))
                        {
                            levels[1].Remove(neib_coor);
                            Terra.SetLandNum(neib_coor, landNum);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hands the recomputed data to Terra; RecalcRegions calls this last.
        /// </summary>
        public void UpdateCellDatas()
        {
            Terra.UpdateCellDatas();
        }

        // Работа со спрайтами
        public void ClearSpritesData(Utils.VecInt2 coor)
        {
            Terra.ClearSpritesData(coor);
        }

        public void ClearTerrain(Utils.VecInt2 coor)
        {
            // Resets the terrain to the default for the cell's region. A Border cell keeps its
            // terrain and only loses its sprites through the final call.
            if (Terra.Region(coor) == Regions.Coastal || Terra.Region(coor) == Regions.Ocean)
            {
                UpdateTerrain(coor, Terrains.Sea);
            }
            if (Terra.Region(coor) == Regions.Shore || Terra.Region(coor) == Regions.Land)
            {
                UpdateTerrain(coor, Terrains.Plain);
            }
            ClearSpritesData(coor);
        }

        public void AddTerrainSprite(Utils.VecInt2 coor, TerrainSpriteData data)
        {
            Terra.AddTerrainSprite(coor, data);
        }

        public int GetLandNum(Utils.VecInt2 coor) 
        { 
            return Terra.LandNum(coor);
        }

        public void DeleteTerrainSprite(TerrainSpriteData terrainSpriteData, Utils.VecInt2 coor)
        {
            Terra.DeleteTerrainSprite(terrainSpriteData, coor);
        }

        public void SetSpritesData(Utils.VecInt2 coor, List<TerrainSpriteData> data)
        {
            Terra.SetSpritesData(coor, data);
        }
    }
} 
