/*
 * Models a hexagonal grid laid over a pixel map, with odd rows shifted half a cell to the right.
 * MapData supplies the pixel size, cell counts and degree extent. RecalcCells derives the cell
 * size from them, precomputes every cell centre and the six neighbour offset vectors, and runs
 * again whenever NofCells is set. Point-to-cell lookup, neighbour stepping and the breadth-first
 * range searches all work in cell coordinates and give VecInt2.None for cells off the map. The
 * direction helpers map the six Dirs to compass courses 60 degrees apart and back.
 */
using System.Numerics;
using Newtonsoft.Json;
using Utils;
using System.Collections.Generic;
using System;

namespace HexTerra
{
    public class HexMap
    {
        public MapData MapData { get; private set; }
        /// <summary>
        /// Reciprocal of CellSize, kept in step by RecalcCells so that CoorFromPoint can multiply
        /// instead of divide.
        /// </summary>
        private Vector2 inverseCellSize;

        /**
         * Центры ячеек карты
         */
        protected Vector2[,] Centers;

        /**
         * Размер ячейки карты
         */
        public Vector2 CellSize { get; private set; } = new Vector2(16, 16);

        /// <summary>
        /// Degrees of longitude and latitude per pixel. Only the constructor sets it, so it is not
        /// recomputed when NofCells changes.
        /// </summary>
        public Vector2 DegreeInPixel { get; private set; } = Vector2.One;

        /**
         * векторы смещения к соседним ячейкам
         */
        public Dictionary<Dirs, Vector2> NeibVector { get; private set; } = [];

        public HexMap(MapData data)
        {
            MapData = data;
            RecalcCells();

            // With the defaults this gives 180 / 1024 = 0.176 degrees per pixel across and 120 /
            // 512 = 0.234 down.
            float degreeInPixelX = (float)MapData.DegreeExtent.X / (float)MapData.MapSize.X;
            float degreeInPixelY = (float)MapData.DegreeExtent.Y / (float)MapData.MapSize.Y;
            DegreeInPixel = new Vector2(degreeInPixelX, degreeInPixelY);
        }

        public VecInt2 MapSize => MapData.MapSize;

        public VecInt2 NofCells
        {
            get => MapData.NofCells;
            // Setting the count rebuilds the cell size, centres and neighbour vectors. MapData is
            // changed in place, so every other holder of the same MapData object sees the new
            // count.
            set
            {
                MapData.NofCells = value;
                RecalcCells();
            }
        }

        public VecInt2 DegreeExtent => MapData.DegreeExtent;

        public float NullMeridian => MapData.NullMeridian;

        public float Equator => MapData.Equator;
        public bool IsCylindrical => MapData.IsCylindrical;

        /**
         * Пересчет ячеек карты по размеру карты и количеству ячеек.
         * вызывается при изменении размера карты
         */
        private void RecalcCells()
        {
            // Columns split the width evenly, but rows are spaced by height / (NofCells.Y - 1), so
            // the first row's centres sit at y = 0 and the last row's at the bottom edge. With
            // 1024x512 pixels and 64x48 cells this gives 16 by 10.89 pixels. NofCells.Y must
            // exceed 1 for the row spacing to be finite.
            CellSize = new Vector2((float)MapSize.X / NofCells.X, (float)MapSize.Y / (NofCells.Y - 1));
            inverseCellSize = new Vector2(1.0f / CellSize.X, 1.0f / CellSize.Y);
            Centers = new Vector2[NofCells.X, NofCells.Y];
            // Centres must be filled before the neighbour vectors, which read them through
            // CellCenter.
            RecalcCentres();
            RecalcNeibVectors();
        }

        public Vector2 GetMilesInPixel(Vector2 pos)
        {
            // Uses 60 miles per degree. The horizontal figure shrinks with the cosine of the
            // latitude at pos, so at 60 degrees it is half the equator value of about 60 * 0.176 =
            // 10.5.
            float degreeInMilesX = 60 * DegreeInPixel.X * (float)Math.Cos(GetLatitude(pos) * Math.PI / 180);
            float degreeInMilesY = 60 * DegreeInPixel.Y;
            Vector2 result = new Vector2(degreeInMilesX, degreeInMilesY);

            return result;
        }

        /**
         * Широта в градусах для точки с координатами pos
         */
        public float GetLatitude(Vector2 pos)
        {
            // Rows above Equator (smaller y) give a positive latitude. With the defaults, y = 0
            // gives (256 - 0) * 0.234 = 60 degrees.
            float latitudeInDegree = (Equator - pos.Y) * DegreeInPixel.Y;

            return latitudeInDegree;
        }

        /// <summary>
        /// Half-open bounds on the cell indices.
        /// </summary>
        public bool MapContains(VecInt2 coor) =>
         (0 <= coor.X && coor.X < NofCells.X && 0 <= coor.Y && coor.Y < NofCells.Y);

        /**
         * Пересчет центров ячеек
         */
        private void RecalcCentres()
        {
            for (int i = 0; i < NofCells.X; i++)
            {
                for (int j = 0; j < NofCells.Y; j++)
                {
                    Centers[i, j] = PosFromCoor(i, j);
                }
            }
        }

        /**
         * пересчет векторов к соседям для центральной клетки unmap == (3,3)
         * векторы к наружным клеткам нам и не пригодятся 
         */
        private void RecalcNeibVectors()
        {
            foreach (var dir in GetDirs())
            {
                // Cell (3,3) is on an odd row and has all six neighbours on any map of at least 5
                // by 5 cells. In this offset layout the same vectors hold from even rows, so one
                // cell serves for all of them. The defaults give E = (16, 0) and NE = (8, -10.89).
                var central = new VecInt2(3, 3);
                var neib_coor = GetNeighbour(central, dir);
                var central_center = CellCenter(central);
                var neib_center = CellCenter(neib_coor);
                NeibVector[dir] = neib_center - central_center;
            }
        }

        public Vector2 CellCenter(VecInt2 coor)
        {
            // Off-map coordinates give Vector2.Zero rather than an error, which is also the centre
            // of cell (0,0).
            if (MapContains(coor)) return Centers[coor.X, coor.Y];
            else return Vector2.Zero;
        }

        public Vector2 CellCenter(int i, int j)
        {
            return CellCenter(new VecInt2(i, j));
        }

        /**
         * Получение позиции центра ячейки по ее координатам на карте
         */
        private Vector2 PosFromCoor(VecInt2 coor)
        {
            float x = coor.X * CellSize.X;
            float y = coor.Y * CellSize.Y;
            // Odd rows are shifted half a cell to the right. With the defaults, (3,3) gives (3 *
            // 16 + 8, 3 * 10.89) = (56, 32.68).
            if (coor.Y % 2 != 0)
            {
                x += 0.5f * CellSize.X;
            }

            // The last row lands on the map height when the float product equals it exactly. It is
            // then pulled one pixel inside so the centre stays within pixel bounds.
            if (y == MapSize.Y) y = MapSize.Y - 1;

            return new Vector2(x, y);
        }

        public Vector2 PosFromCoor(int i, int j) => PosFromCoor(new VecInt2(i, j));

        /**
         * Получение координат ячейки по координатам точки
         */
        public VecInt2 CoorFromPoint(Vector2 point)
        {
            // Splits the point into a rectangle one column wide and one row spacing tall. Its top
            // edge holds the centres of row yi and its bottom edge those of row yi + 1, and one of
            // those two rows is offset by half a column.
            float xfl = point.X * inverseCellSize.X;
            float yfl = point.Y * inverseCellSize.Y;
            int xi = (int)xfl;
            float xr = xfl - xi;
            int yi = (int)yfl;
            float yr = yfl - yi;

            // The four cases mirror the fraction (xr, yr) so that the two candidate centres always
            // sit at (0, 0) and (0.5, 1) in cell units, which leaves the test below only one shape
            // to handle.
            bool is_even = yi % 2 == 0;
            int quadrant = 1;

            if (is_even && xr > 0.5f)
            {
                quadrant = 2;
                xr = 1 - xr;
            }
            else if (!is_even && xr <= 0.5f)
            {
                quadrant = 3;
                yr = 1 - yr;
            }
            else if (!is_even && xr > 0.5f)
            {
                quadrant = 4;
                xr = 1 - xr;
                yr = 1 - yr;
            }

            // The line xr + 2 * yr = 1.25 is equidistant, in cell units, from (0, 0) and (0.5, 1).
            // Beyond it the (0.5, 1) centre wins, otherwise (0, 0) does, and the index updates
            // undo each mirroring. Example with the defaults: point (20, 5) gives xi = 1, xr =
            // 0.25, yi = 0, yr = 0.46 and quadrant 1; since 0.25 + 0.92 < 1.25, the result is cell
            // (1, 0).
            if (xr + 2 * yr > 0.5f + 0.75f)
            {
                if (quadrant == 1 || quadrant == 2) yi++;
            }
            else
            {
                if (quadrant == 2) xi++;
                if (quadrant == 3) yi++;
                if (quadrant == 4)
                {
                    yi++;
                    xi++;
                }
            }

            VecInt2 result = new VecInt2(xi, yi);
            return (MapContains(result)) ? result : VecInt2.None;
        }

        /**
        * Находим координату соседней ячейки  по направлению от указанной ячейки
        * @param coor координаты начальной ячейки
        * @param dir направление на соседа в виде перечислимого типа {@link Dirs}, например Dirs.NE, Dirs.E
        */
        public VecInt2 GetNeighbour(VecInt2 coor, Dirs dir)
        {
            // Because odd rows are shifted right, diagonal steps from an odd row reach columns x
            // and x + 1, and from an even row columns x - 1 and x. So NE of (3,3) is (4,2) and NE
            // of (2,2) is (2,1).
            VecInt2 result = coor;
            bool is_odd = false;
            if (coor.Y % 2 != 0) is_odd = true;

            switch (dir)
            {
                case Dirs.NE:
                    if (is_odd) result += new VecInt2(1, -1);
                    else result += new VecInt2(0, -1);
                    break;
                case Dirs.E:
                    result += new VecInt2(1, 0);
                    break;
                case Dirs.SE:
                    if (is_odd) result += new VecInt2(1, 1);
                    else result += new VecInt2(0, 1);
                    break;
                case Dirs.SW:
                    if (is_odd) result += new VecInt2(0, 1);
                    else result += new VecInt2(-1, 1);
                    break;
                case Dirs.W:
                    result += new VecInt2(-1, 0);
                    break;
                case Dirs.NW:
                    if (is_odd) result += new VecInt2(0, -1);
                    else result += new VecInt2(-1, -1);
                    break;
                default: result = VecInt2.None; break;
            }

            return (MapContains(result)) ? result : VecInt2.None;
        }

        /**
        * Список координат всех соседей для left points hexagonal grid
        * @param coor координаты клетки
        */
        public HashSet<VecInt2> GetNeighbours(VecInt2 coor)
        {
            // Holds at most six cells. Edge cells get fewer, and the cell itself is never
            // included.
            HashSet<VecInt2> result = [];
            Dirs[] dirs = GetDirs();

            foreach (var dir in dirs)
            {
                VecInt2 neib = GetNeighbour(coor, dir);
                if (neib != VecInt2.None) result.Add(neib);
            }

            return result;
        }

        /**
        * Вектор из центра ячейки на карте к центру другой ячейки по направлению dir
        */
        public Vector2 VecToNeighbour(Dirs dir) => NeibVector[dir];

        /**
        * Ищем координаты ячейки на карте в которую попадает точка pos при исходном положении на ячейке coor
        * сначала смотрим в какую ячейку попадает точка на карте
        * потом смотрим соседи ли эти ячейки
        */
        public VecInt2 NeighbourFromPoint(VecInt2 coor, Vector2 mapPos)
        {
            // Returns None when the point is off the map, lies in coor itself, or lies in a cell
            // not adjacent to coor.
            VecInt2 result = VecInt2.None;
            VecInt2 cellPos = CoorFromPoint(mapPos);

            if (cellPos != VecInt2.None)
            {
                HashSet<VecInt2> neibs = GetNeighbours(coor);
                if (neibs.Contains(cellPos)) result = cellPos;
            }

            return result;
        }


        /**
        * Возвращаем список ячеек карты вокруг начальной ячейки на заданном принципом Дейкстра расстоянии
        * @param coor координаты начальной клетки
        * @param range на какую дистанцию считаем ячейки
        */
        public HashSet<VecInt2> CellsInRange(VecInt2 coor, int range)
        {
            // Breadth-first growth: each pass expands only the cells found in the previous pass
            // and records every cell not yet seen. After range passes, results holds all cells
            // within range steps. A range of 0 or less returns just coor; range 1 returns coor
            // plus its up to six neighbours.
            HashSet<VecInt2> results = [coor];
            HashSet<VecInt2> lastIndexes = [coor];

            for (int iRange = 0; iRange < range; iRange++)
            {
                List<VecInt2> nextIndexes = [];
                foreach (VecInt2 index in lastIndexes)
                {
                    var neibs = GetNeighbours(index);

                    foreach(var newNeib in neibs)
                    {
                        if (!nextIndexes.Contains(newNeib) && !results.Contains(newNeib))
                        {
                            nextIndexes.Add(newNeib);
                            results.Add(newNeib);
                        }
                    }
                }

                HashSet<VecInt2> lastIndexes_new = [];
                foreach (VecInt2 new_index in nextIndexes)
                    lastIndexes_new.Add(new_index);

                lastIndexes = lastIndexes_new;
            }            

            return results;
        }

        /**
        * Возвращаем список ячеек карты на заданном принципом Дейкстра расстоянии от начальной ячейки
        * @param coor координаты начальной клетки
        * @param radius на какое расстояние считаем ячейки
        */
        public HashSet<VecInt2> CellsOnRing(VecInt2 coor, int radius)
        {
            HashSet<VecInt2> results = [coor];
            HashSet<VecInt2> lastIndexes = [coor];

            for (int iRange = 0; iRange < radius; iRange++)
            {
                List<VecInt2> nextIndexes = [];

                foreach (VecInt2 index in lastIndexes)
                {
                    var neibs = GetNeighbours(index);

                    foreach (var newNeib in neibs)
                    {
                        if (!nextIndexes.Contains(newNeib) && !results.Contains(newNeib))
                        {
                            nextIndexes.Add(newNeib);
                            results.Add(newNeib);
                        }
                    }
                }

                HashSet<VecInt2> lastIndexes_new = [];
                foreach (VecInt2 new_index in nextIndexes)
                    lastIndexes_new.Add(new_index);

                lastIndexes = lastIndexes_new;
            }

            // Uses the same layered growth as CellsInRange but returns only the last layer, the
            // cells exactly radius steps away. Radius 0 gives just coor, and radius 2 on open
            // ground gives 12 cells.
            return lastIndexes;
        }

        /**
         * Получение всех перечислимых значений направлений
         */
        public Dirs[] GetDirs()
        {
            // Clockwise from east. This order is the order in which NeibVector is filled and
            // neighbours are tried.
            return new Dirs[] { Dirs.E, Dirs.SE, Dirs.SW, Dirs.W, Dirs.NW, Dirs.NE };
        }

        /**
         * Нахождение направления по координатам ячейки и координатам ее соседа
         */
        public Dirs DirToNeighbour(VecInt2 coor, VecInt2 neib_coor)
        {
            Dirs result = Dirs.NE;

            // Every direction is tested and the last match wins. When neib_coor is not adjacent,
            // NE is returned, the same as for a real NE neighbour.
            foreach (Dirs dir in Enum.GetValues<Dirs>())
            {
                if (neib_coor == GetNeighbour(coor, dir)) result = dir;
            }

            return result;
        }

        /**
         * Получение типового курса по направлению
         * например для  Dirs.NE это 30 градусов, для Dirs.E  90 градусов
         */
        public float CourseFromDir(Dirs dir)
        {
            // Compass courses clockwise from north, one per hex side, 60 degrees apart.
            float result = dir switch
            {
                Dirs.NE => 30,
                Dirs.E => 90,
                Dirs.SE => 150,
                Dirs.SW => 210,
                Dirs.W => 270,
                Dirs.NW => 330,
                _ => 0,
            };

            return result;
        }

        /**
         * Получение направления из угла
         */
        public Dirs DirFromAngle(float angle)
        {
            // Each 60-degree sector starting at 0 maps to the direction whose course is at its
            // centre, so 95 gives E. Angles of 300 and above, and negative ones, fall to NW.
            if (0 <= angle && angle < 60) return Dirs.NE;
            if (60 <= angle && angle < 120) return Dirs.E;
            if (120 <= angle && angle < 180) return Dirs.SE;
            if (180 <= angle && angle < 240) return Dirs.SW;
            if (240 <= angle && angle < 300) return Dirs.W;
            else return Dirs.NW;
        }

        /**
         * Количество минимальных углов между направлениями dirA и dirB
         */
        public int GetDeltaDir(Dirs dirA, Dirs dirB)
        {
            float courseA = CourseFromDir(dirA);
            float courseB = CourseFromDir(dirB);
            // The difference runs from 0 to 5 sixths of a turn. Both 5 and 1 count as one step
            // because the shorter way round is taken: NE (30) and NW (330) give 300 / 60 = 5, so
            // the result is 1.
            float deltaDir = Math.Abs((courseA - courseB) / 60.0f);

            int result = deltaDir switch
            {
                1 or 5 => 1,
                2 or 4 => 2,
                3 => 3,
                _ => 0,
            };

            return result;
        }

        public Dirs GetDirPlus(Dirs dir)
        {
            // One step clockwise. NW and any other value wrap to NE.
            Dirs result = dir switch
            {
                Dirs.NE => Dirs.E,
                Dirs.E => Dirs.SE,
                Dirs.SE => Dirs.SW,
                Dirs.SW => Dirs.W,
                Dirs.W => Dirs.NW,
                _ => Dirs.NE,
            };

            return result;
        }

        public Dirs GetDirMinus(Dirs dir)
        {
            // One step counterclockwise. NE and any other value wrap to NW.
            Dirs result = dir switch
            {
                Dirs.NW => Dirs.W,
                Dirs.W => Dirs.SW,
                Dirs.SW => Dirs.SE,
                Dirs.SE => Dirs.E,
                Dirs.E => Dirs.NE,
                _ => Dirs.NW,
            };

            return result;
        }
    }
}
