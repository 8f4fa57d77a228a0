using Newtonsoft.Json;

namespace MechanicaMundi
{
    /// <summary>
    /// Данные ветра.
    /// Заполняются при создании каждой ячейки в WindMatrix.
    /// </summary>
    public class WindData
    {
        /// <summary>
        /// Направление ветра.
        /// </summary>
        [JsonProperty]
        public float Course { get; set; } = 90f;
        /// <summary>
        /// Тип ветра.
        /// </summary>
        [JsonProperty]
        public WindTypes WindType { get; set; } = WindTypes.Breeze;

        /// <summary>
        /// Newtonsoft uses this constructor, so properties absent from saved JSON keep their
        /// defaults of course 90 and Breeze.
        /// </summary>
        [JsonConstructor]
        public WindData()
        {
        }
    }
}
