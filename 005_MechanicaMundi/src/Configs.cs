/*
 * Static registry of configs read from one folder: ship configs per ShipTypes value, modifier
 * effect tables keyed by file name, and zone configs per ZoneTypes value. LoadConfigs must run
 * before any getter, because the getters only read the dictionaries. Ship and zone entries are
 * added with Dictionary.Add, so loading a second time throws on a duplicate key. Modifier entries
 * are assigned by key and are simply overwritten.
 */
using MechanicaMundi;
using Newtonsoft.Json;
using Utils;

namespace MechanicaMundi;

/// <summary>
/// Класс для загрузки и хранения статических конфигов
/// 1. конфиги кораблей загружаются из папки ships/*.cfg
/// </summary>
public static class Configs
{
    #region REGION PROPERTIES
    private static Dictionary<ShipTypes, ShipConfig> _shipConfigs { get; set; } 
        = new Dictionary<ShipTypes, ShipConfig>();
    private static Dictionary<string, Dictionary<ModEffectTypes, float>> _modifiersEffects { get; set; } = new();
    private static Dictionary<ZoneTypes, ZoneCfg> _zoneConfigs { get; set; } = new();
    #endregion

    #region REGION CONSTRUCTION


    public static void LoadConfigs(string configFolder)
    {
        LoadShipConfigs(Path.Combine(configFolder, "ships"));
        LoadModifiersConfigs(Path.Combine(configFolder, "modifiers"));
        LoadZoneConfigs(Path.Combine(configFolder, "zones"));
    }
    /// <summary>
    /// Every ShipTypes value needs its own "&lt;name&gt;.cfg" file. A missing file makes
    /// File.ReadAllText throw, and no partial recovery is attempted.
    /// </summary>
    public static void LoadShipConfigs(string path)
    {
        foreach (ShipTypes ship in Enum.GetValues<ShipTypes>())
        {
            string shipCfg = Path.Combine(path, ship.ToString() + ".cfg");
            string shipJson = File.ReadAllText(shipCfg);
            ShipConfig config = JsonUtils.Deserialize<ShipConfig>(shipJson);
            _shipConfigs.Add(ship, config);
        }
    }
    public static void LoadModifiersConfigs(string pathCfgFolder)
    {
        // Unlike ships, a missing modifiers folder is accepted and leaves the modifier table
        // empty.
        if (!Directory.Exists(pathCfgFolder))
        {
            return;
        }

        // Находим все файлы .cfg
        string[] configFiles = Directory.GetFiles(pathCfgFolder, "*.cfg");

        // The file name without its extension becomes the lookup key for GetModifierCfg.
        foreach (string filePath in configFiles)
        {
            string fileName = Path.GetFileNameWithoutExtension(filePath);

            // A file that cannot be read or parsed is skipped, and the remaining files still load.
            try
            {
                // Читаем содержимое файла
                string jsonContent = File.ReadAllText(filePath);

                // Десериализуем в Dictionary<ModEffectTypes, float>
                Dictionary<ModEffectTypes, float> effects =
                    JsonUtils.Deserialize<Dictionary<ModEffectTypes, float>>(jsonContent);

                // A file whose JSON is null deserializes to null and is not stored.
                if (effects != null)
                {
                    // Добавляем в словарь, используя имя файла без расширения как ключ
                    _modifiersEffects[fileName] = effects;
                }
            }
            catch (Exception)
            {
            }
        }
    }

    public static void LoadZoneConfigs(string pathCfgFolder)
    {
        if (!Directory.Exists(pathCfgFolder))
        {
            return;
        }
        foreach (ZoneTypes type in Enum.GetValues<ZoneTypes>())
        {
            string zoneCfg = Path.Combine(pathCfgFolder, type.ToString() + ".cfg");
            // Zone types without a file are just absent from the table, and GetZoneCfg for them
            // throws KeyNotFoundException.
            if(File.Exists(zoneCfg))
            {
                string zoneJson = File.ReadAllText(zoneCfg);
                ZoneCfg config = JsonUtils.Deserialize<ZoneCfg>(zoneJson);
                _zoneConfigs.Add(type, config);
            }
        }
    }
    #endregion


    /// <summary>
    /// получить конфиг класса корабля
    /// </summary>
    /// <param name="shipType"></param>
    /// <returns></returns>
    public static ShipConfig GetShipCfg(ShipTypes shipType) => _shipConfigs[shipType];
    /// <summary>
    /// An unknown name falls back to the "default" entry. For example, GetModifierCfg("Heat") with
    /// no Heat.cfg returns the table from default.cfg. If default.cfg was not loaded either, this
    /// throws KeyNotFoundException. The stored dictionary itself is returned, so a caller that
    /// changes it changes it for every later caller.
    /// </summary>
    public static Dictionary<ModEffectTypes, float> GetModifierCfg(string modName)
    {
        if(_modifiersEffects.TryGetValue(modName, out var mod)) return mod;
        else
        {
            return _modifiersEffects["default"];
        }
    }
    public static ZoneCfg GetZoneCfg(ZoneTypes zoneTypes) => _zoneConfigs[zoneTypes];


}
