// Stand-in for Unity's physics object types that UniRx's triggers name (Unity is not on these machines):
// declarations only; nothing collides.
namespace UnityEngine
{
    public class Collider : Component { }
    public class Collider2D : Behaviour { }
    public class Collision { }
    public class Collision2D { }
    public class Joint2D : Behaviour { }
}
