/*
 * Save record for a bot: its adelantado data plus the current sailing, which starts at Port.
 */
using MechanicaMundi;
using Newtonsoft.Json;

public class BotAdelData

{
    [JsonProperty] public AdelantadoData AdelantadoData { get; set; } = new();
    [JsonProperty] public BotAdel.BotSailings Sailing { get; set; } = BotAdel.BotSailings.Port;

    [JsonConstructor]
    public BotAdelData()
    {
    }
}
