/*
 * Runtime nation built from NationData: a Casa from its cognita data, and a home port resolved by
 * name through the world's SettlRector, which must already exist; an unknown name throws
 * InvalidOperationException.
 */
namespace MechanicaMundi;

public class Nation{
    public string NationName => _data.NationName;
    public Casa Casa { get; }
    
    public Settlement HomePort {get; private set;}

    private NationData _data;

    public Nation(NationData data, Mundi mundi){
        _data = data;
        Casa = new (data.CognitaData, mundi);

        if( mundi.SettlRector.TryGetSettlementByName(data.HomePort, out var settlement) && settlement != null){
            HomePort = settlement;
        }
        else throw new InvalidOperationException("Nation HomePort not found");
    }
}
