using Newtonsoft.Json;

namespace MechanicaMundi
{
    /// <summary>
    /// Настройки зоны.
    /// </summary>
    public class ZoneCfg
    {
        /// <summary>
        /// Модификаторы зоны из 1 зоны.
        /// </summary>
        [JsonProperty]
        public Dictionary<ModEffectTypes, float> ModEffects1 { get; set; } = new Dictionary<ModEffectTypes, float>();
        /// <summary>
        /// Модификаторы зоны из 2 зоны.
        /// </summary>
        [JsonProperty]
        public Dictionary<ModEffectTypes, float> ModEffects2 { get; set; } = new Dictionary<ModEffectTypes, float>();
        /// <summary>
        /// Модификаторы зоны из 3 зоны.
        /// </summary>
        [JsonProperty]
        public Dictionary<ModEffectTypes, float> ModEffects3 { get; set; } = new Dictionary<ModEffectTypes, float>();
        /// <summary>
        /// Вероятности активации события.
        /// </summary>
        [JsonProperty]
        public float[] Probabilities { get; set; } = new float[3];

        /// <summary>
        /// Newtonsoft uses this constructor; missing effect tables stay empty, and Probabilities
        /// keeps three zeros, one per area.
        /// </summary>
        [JsonConstructor]
        public ZoneCfg()
        {
        }
    }
}
