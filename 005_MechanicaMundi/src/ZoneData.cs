using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi
{
    /// <summary>
    /// Данные зоны
    /// </summary>
    public class ZoneData
    {
        /// <summary>
        /// Тип зоны.
        /// </summary>
        [JsonProperty]
        public ZoneTypes ZoneType { get; set; } = ZoneTypes.Heat;
        /// <summary>
        /// Название зоны.
        /// </summary>
        [JsonProperty]
        public string ZoneName { get; set; } = "Heat1";
        /// <summary>
        /// Первая и самая узкая. Центр (ядро) зоны.
        /// </summary>
        [JsonProperty]
        public HashSet<VecInt2> Zone1 { get; set; }   = new HashSet<VecInt2>();
        /// <summary>
        /// Вторая.
        /// </summary>
        [JsonProperty]
        public HashSet<VecInt2> Zone2 { get; set; } = new HashSet<VecInt2>();
        /// <summary>
        /// Самая широкая и слабая.
        /// </summary>
        [JsonProperty]
        public HashSet<VecInt2> Zone3 { get; set; } = new HashSet<VecInt2>();

        /// <summary>
        /// Newtonsoft uses this constructor; saved data that omits an area keeps it as an empty
        /// set, so HasCell stays false for it.
        /// </summary>
        [JsonConstructor]
        public ZoneData()
        {
        }
    }
}
