/*
 * Loads the game's resource sets one after another in a fixed order: configs from the configs
 * folder, then scenes, ships, terrain, portolan, units, settlements, nations, natives, locale
 * texts, names, goods and events.
 */
using MechanicaMundi;
using OmResources;

namespace ImagoMundi;
public static class MundiResourcesLoader
{
    public static void LoadAllResources()
    {
        Configs.LoadConfigs(GPaths.ConfigsFolder);
        GFabrica.LoadScenes();
        ResShips3D.LoadResources();
        ResTerra.LoadResources();
        ResPortolan.LoadResources();
        ResUnits.LoadResources();
        ResSettlements.LoadResources();
        ResNation.LoadResources();
        ResNatives.LoadResources();
        //localisation
        ResLocales.LoadTexts("ru"); //uk, es
        ResNames.LoadResources();
        ResGoods.LoadResources();
        ResEvents.LoadResources();

    }
}
