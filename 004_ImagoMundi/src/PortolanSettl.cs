/*
 * Draws one settlement on the portolan map as a sprite with a name label. Position and texture
 * come from that settlement's data.
 */
using Godot;
using MechanicaMundi;
using OmResources;
using GodotUtils;

namespace ImagoMundi;
internal partial class PortolanSettl : Sprite2D {
    
    Label lb_name;

    Settlement _settlement;
    
    public override void _Ready() {
        
    }

    public void Init(Settlement settlement) {
        // The label is looked up here because _Ready is empty. Init must therefore run before the
        // label or GetSettlement is used.
        lb_name = GetNode<Label>("lb_name");
        
        _settlement = settlement;

        SettlementData data = _settlement.GetData();
        Position = VecUtils.ToGDVec2(data.PortolanPosition);
        Texture = ResSettlements.GetPortolanTexture(_settlement.SettlType, data.PortolanTexName);
        lb_name.Text = _settlement.SettlName;
    }

    public Settlement GetSettlement() {
        return _settlement;
    }

}
