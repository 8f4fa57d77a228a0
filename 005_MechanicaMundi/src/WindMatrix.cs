using System.Numerics;
using Utils;


namespace MechanicaMundi
{
    /// <summary>
    /// Матрица ветра. Видим ветер в любой точке карты.
    /// Работа с ветром производиться на основании этой матрицы, а не настоящего WindField, 
    /// так как WindField может меняться из-за тех или иных случайных событий.
    /// </summary>
    public class WindMatrix
    {
        /// <summary>
        /// Ветер в различных ячейках карты.
        /// </summary>
        private readonly Wind[,] __referenceWinds;
        /// <summary>
        /// Вектор, определяющий размер клетки рельефа.
        /// </summary>
        private Vector2 cellSize;
        /// <summary>
        /// Размер матрицы ветра.
        /// </summary>
        private readonly VecInt2 WindMatrixSize;

        /// <summary>
        /// Создание матрицы ветра из сохранёной/заранее созданной данные матрицы ветра 
        /// и размера карты.
        /// Отдавать правильные значения в data, чтобы данные из Matrix и Map соответствовали.
        /// </summary>
        /// <param name="data">данные матрицы ветра</param>
        /// <param name="MapSize">размеры карты</param>
        public WindMatrix(WindMatrixData data, VecInt2 MapSize)
        {
            // The grid size comes from the saved array, not from the map, so the map size and the
            // number of readings can differ.
            WindMatrixSize = new VecInt2(data.WindDatas.GetLength(0), data.WindDatas.GetLength(1));
            __referenceWinds = new Wind[WindMatrixSize.X, WindMatrixSize.Y];
            // Readings sit on the cell corners, so N points span N-1 gaps; with a 1000-wide map
            // and 50 points a cell is 1000/49, about 20.4 units wide. A dimension of 1 would
            // divide by zero.
            cellSize = new Vector2((float)MapSize.X / (WindMatrixSize.X - 1), (float)MapSize.Y / (WindMatrixSize.Y - 1));

            for (int x = 0; x < WindMatrixSize.X; x++)
            {
                for (int y = 0; y < WindMatrixSize.Y; y++)
                {
                    // В сохранении бывает ситуация, когда в матрице прописаны значения,
                    // но некоторые – элементы с null из-за падения игры или иных внешних факторов.
                    if (data.WindDatas[x, y] != null)
                        __referenceWinds[x, y] = new Wind(data.WindDatas[x, y]);
                    else 
                        SetDefaultWind(x, y); 
                }
            }
        }

        /// <summary>
        /// Индексатор. Прямой доступ к ветру в ячейках.
        /// </summary>
        /// <param name="x">ячейка - x</param>
        /// <param name="y">ячейка - y</param>
        /// <returns>ветер</returns>
        public Wind this[int x, int y]
        {
            get => __referenceWinds[x, y];
            set => __referenceWinds[x, y] = value;
        }
        /// <summary>
        /// Установить ветер по умолчанию в данной ячейке.
        /// </summary>
        public void SetDefaultWind(int x, int y)
        {
            // A new WindData is made for each cell, so cells never share one data object.
            __referenceWinds[x, y] = new Wind(new WindData());
        }

        /// <summary>
        /// Получить ветер в данной точке.
        /// </summary>
        /// <param name="pos">позиция</param>
        public Wind GetSteadyWind(Vector2 pos)
        {
            // Получение границ ячейки, где точка.
            float xOfPos = pos.X / cellSize.X;
            float yOfPos = pos.Y / cellSize.Y;

            // Casting truncates toward zero, so this floor only holds for non-negative positions.
            int _xOfPos = (int)xOfPos;
            int _yOfPos = (int)yOfPos;

            // The fractional parts are the blend weights from 0 to 1. With a cell width of 20,
            // pos.X = 50 gives 2.5: column 2 with weight 0.5.
            float x = xOfPos - _xOfPos;
            float y = yOfPos - _yOfPos;

            Wind leftTop     = __referenceWinds[_xOfPos,     _yOfPos];
            // The +1 neighbours must exist, so a position on the far edge or beyond throws
            // IndexOutOfRangeException.
            Wind rightTop    = __referenceWinds[_xOfPos + 1, _yOfPos];
            Wind rightBottom = __referenceWinds[_xOfPos + 1, _yOfPos + 1];
            Wind leftBottom  = __referenceWinds[_xOfPos,     _yOfPos + 1];

            // Получения ветра в этих угловых позициях.
            float force1 = MathUtils.Lerp(leftTop.Force, rightTop.Force, x);
            float force2 = MathUtils.Lerp(leftBottom.Force, rightBottom.Force, x);
            // Bilinear blend: first along x on the top and bottom rows, then between those two
            // results along y.
            float force  = MathUtils.Lerp(force1, force2, y);

            // Course is blended along the shorter arc, so 350 and 10 blend to 0 rather than 180.
            float course1 = MathUtils.LerpDegrees(leftTop.Course, rightTop.Course, x);
            float course2 = MathUtils.LerpDegrees(leftBottom.Course, rightBottom.Course, x);
            float course  = MathUtils.LerpDegrees(course1, course2, y);

            // A new Wind is built from the blended values, so its type comes from the blended
            // force and not from the cells' types.
            Wind wind = new Wind(course, force);

            return wind;
        }
    }
}
