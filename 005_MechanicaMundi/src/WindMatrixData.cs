using Newtonsoft.Json;

namespace MechanicaMundi
{
    /// <summary>
    /// Данные матрицы ветра.
    /// </summary>
    public class WindMatrixData
    {
        /// <summary>
        /// Данные ветра в ячейках.
        /// </summary>
        [JsonProperty]
        public WindData[,] WindDatas { get; set; } = new WindData[50, 50];

        /// <summary>
        /// A fresh instance holds a 50x50 grid of nulls; WindMatrix fills those with default winds.
        /// </summary>
        [JsonConstructor]
        public WindMatrixData()
        {
        }
    }
}
