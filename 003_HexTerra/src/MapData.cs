/*
 * Holds the serializable map settings with their defaults: a degree extent of 180 by 120, a pixel
 * size of 1024 by 512 and 64 by 48 cells. HexMap derives the cell geometry and degrees per pixel
 * from these.
 */
using Newtonsoft.Json;
using Utils;

namespace HexTerra
{
    public class MapData
    {
        /**
         * Протяженность карты в градусах
         */
        [JsonProperty]
        public Utils.VecInt2 DegreeExtent { get; set; } = new Utils.VecInt2(180, 120);

        [JsonProperty]
        public float NullMeridian { get; set; } = 450;

        /// <summary>
        /// Pixel row of latitude zero. HexMap.GetLatitude measures from it, so the default of 256
        /// is the middle of the 512-pixel height.
        /// </summary>
        [JsonProperty]
        public float Equator { get; set; } = 256;

        /*
        * Размер карты в пикселях
        */
        [JsonProperty]
        public Utils.VecInt2 MapSize { get; set; } = new Utils.VecInt2(1024, 512);

        /**
         * Количество ячеек карты
         */
        [JsonProperty]
        public Utils.VecInt2 NofCells { get; set; } = new Utils.VecInt2(64, 48);

        [JsonProperty]
        public bool IsCylindrical { get; set; } = false;

        [JsonConstructor]
        public MapData() { }
    }
}
