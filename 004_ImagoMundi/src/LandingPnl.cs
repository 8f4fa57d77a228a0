using Godot;

namespace ImagoMundi;

public partial class LandingPnl : PanelContainer
{
}
