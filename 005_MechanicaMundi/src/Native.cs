/*
 * Read-only view of a NativeData; NationName returns the native's name.
 */
namespace MechanicaMundi;

public class Native(NativeData data){
    private readonly NativeData _data = data;
    public string NationName => _data.NativeName;
    public float Aggression => _data.Aggression;
    public float Trading => _data.Trading;  
}
