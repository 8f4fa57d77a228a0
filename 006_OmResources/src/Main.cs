using Godot;
using Utils;

namespace OmResources;

public partial class Main : Node
{
}
