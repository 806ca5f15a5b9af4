// Stand-in for the Unity engine: type shells; members are filled in by the Unity stand-in files.
namespace UnityEngine
{
    public partial class Object { }
    public partial class GameObject : Object { }
    public partial class Component : Object { }
    public partial class Transform : Component, System.Collections.IEnumerable { System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return null; } }
    public partial class Behaviour : Component { }
    public partial class MonoBehaviour : Behaviour { }
    public partial class ScriptableObject : Object { }
    public partial class Camera : Behaviour { }
    public partial class Collider : Component { }
    public partial class BoxCollider : Collider { }
    public partial class CharacterController : Collider { }
    public partial class Renderer : Component { }
    public partial class MeshRenderer : Renderer { }
    public partial class LineRenderer : Renderer { }
    public partial class Animation : Behaviour { }
    public partial class AudioSource : Behaviour { }
    public partial class ParticleEmitter : Component { }
    public partial class NavMeshAgent : Behaviour { }
    public partial class GUITexture : Behaviour { }
    public partial class Texture : Object { }
    public partial class Texture2D : Texture { }
    public partial class Material : Object { }
    public partial class TextAsset : Object { }
    public partial class ControllerColliderHit { }
    public partial struct RaycastHit { }
    public partial struct Vector2 { }
    public partial struct Vector3 { }
    public partial struct Quaternion { }
    public partial struct Color { }
    public partial struct Rect { }
    public partial struct Ray { }
    public partial class AndroidJavaObject : System.IDisposable { public void Dispose() { } }
    public partial class AndroidJavaClass : AndroidJavaObject { }
    public sealed class HideInInspector : System.Attribute { }
    public sealed class SerializeField : System.Attribute { }
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute { public RequireComponent(System.Type t) { } }
    public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }
}
namespace UnityEngine
{
    public static partial class Debug { }
}
