using Godot;
namespace ImagoMundi
{
    public partial class SprtNextCoastal : ClickableSprite
    {

    }
}
