/*
 * Loads a world from its MundiData and the terrain file in its folder, builds every runtime
 * service and actor from them, and writes the data back on autosave. The constructor order
 * matters: Terra must exist before lands, routes and winds; SettlRector must exist before
 * CreateNations, because each Nation looks up its home port there; and the Player and bots are
 * added to Adelantados before Master receives this. MundiData stays one object for the world's
 * life, so AutoSave writes only what was mirrored into it.
 */
using System.Diagnostics.CodeAnalysis;
using HexTerra;
using Utils;

namespace MechanicaMundi;

/// <summary>
/// Clase global para la simulacio
/// </summary>
public class Mundi{
    private IImagoMundi _ImagoMundi;

    public string MundiPath{get; private set;}

    private MundiData MundiData;
    public string MundiName => MundiData.MundiName;

    public Terra Terra{get; private set;}
    
    public RouteService RouteService{get; private set;}

    public Chronos Chronos{get; private set;}

    public RosaVentorum RosaVentorum{get; private set;}

    public Master Master{get; private set;}

    public SettlementsRector SettlRector {get;}
    public ZoneRector ZoneRector {get;}

    
    private readonly Dictionary<int, Land> Lands = [];
    private readonly Dictionary<string, Nation> Nations = [];
    private readonly Dictionary<string, Native> Natives = [];
    public HashSet<AAdelantado> Adelantados{get; private set;} = [];
    public Player Player{get; private set;}
    
    private readonly string SaveFolder;

    public Mundi(MundiData data, string mundiPath, IImagoMundi imagoMundi){
        MundiData = data;
        MundiPath = mundiPath;
        _ImagoMundi = imagoMundi;

        // The save folder is the autosave folder plus the world name, so worlds with the same
        // MundiName share one folder; logs go in a logs subfolder there.
        var autosaveFolder = _ImagoMundi.GetAutosaveFolder();
        SaveFolder = Path.Combine(autosaveFolder, MundiName);
        Directory.CreateDirectory(SaveFolder);
        GLog.Initialize( Path.Combine(SaveFolder, @"logs") );
        
        // Terrain comes from TerraData.otd in MundiPath, not from MundiData, and AutoSave does not
        // write it.
        string jsonTerraData = File.ReadAllText( Path.Combine(MundiPath, "TerraData.otd") );
        TerraData terraData = JsonUtils.Deserialize<TerraData>(jsonTerraData);
        Terra = new Terra(terraData);
        
        CreateLands();
        RouteService = new (Terra);
        Chronos = new (MundiData.Date, _ImagoMundi);
        RosaVentorum = new(Terra, MundiData.WindMatrixData);
        
        SettlRector = new (MundiData.SettlementsData, this);
        ZoneRector = new (MundiData.ZonesData);
        
        CreateNations();
        Player = new ( MundiData.PlayerData, this );
        Adelantados.Add(Player);
        CreateBots();

        Master = new (this);
    }

    /// <summary>
    /// Each land receives every Terra cell whose LandNum matches, so all cells are scanned once per
    /// land; a repeated LandNum in LandsData makes Dictionary.Add throw.
    /// </summary>
    private void CreateLands(){
        foreach(var landData in MundiData.LandsData){
            var cells = Terra.IterateCells()
            .Where( c => c.LandNum == landData.LandNum)
            .ToList();

            var land = new Land(landData, cells);
            Lands.Add(landData.LandNum, land);
        }
    }

    /// <summary>
    /// Nations and natives are keyed by name, so a repeated name throws on Add.
    /// </summary>
    private void CreateNations(){
        foreach(var nationData in MundiData.NationsData) Nations.Add(nationData.NationName, new(nationData, this));
        foreach(var nativeData in MundiData.NativesData) Natives.Add(nativeData.NativeName, new(nativeData));
    }
    private void CreateBots(){
        foreach(var botData in MundiData.BotAdelsData) Adelantados.Add(new BotAdel(botData, this));
    }
    
    public void UpdateGameSettings(){
        RosaVentorum.UpdateGameSettings();
    }

    /// <summary>
    /// Calls each adelantado, the Player included, in HashSet order, which is unspecified.
    /// </summary>
    public void SetStartPosition(){
        foreach(var adel in Adelantados) adel.SetStartPosition();
    }

    /// <summary>
    /// When the key is absent the out value is null and the result is false; the two lookups below
    /// work the same way.
    /// </summary>
    public bool TryGetLand(int num, [MaybeNullWhen(false)] out Land land){
        land = null;
        if(Lands.TryGetValue(num, out var _land)){
            land = _land;
            return true;
        }
        else return false;
    }
    public bool TryGetNation(string nationname, [MaybeNullWhen(false)] out Nation nation){
        nation = null;
        if(Nations.TryGetValue(nationname, out var _nation)){
            nation = _nation;
            return true;
        }
        else return false;
    }
    public bool TryGetNative(string nativename, [MaybeNullWhen(false)] out Native native){
        native = null;
        if(Natives.TryGetValue(nativename, out var _native)){
            native = _native;
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Writes the MundiData held in memory, with the current date, and the global settings; other
    /// state not mirrored back into MundiData is not saved.
    /// </summary>
    public void AutoSave(){
        // Both files in SaveFolder are overwritten on each call.
        MundiData.Date = Chronos.CurrentDate;
        var jsonMundiData = JsonUtils.Serialize(MundiData);
        File.WriteAllText(Path.Combine(SaveFolder, "MundiData.otd"), jsonMundiData);
        var jsonGameSettings = JsonUtils.Serialize(Gl.GameSettings);
        File.WriteAllText(Path.Combine(SaveFolder, "GameSettings.otd"), jsonGameSettings);
    }

    public MundiData GetData() => MundiData;
    
}
