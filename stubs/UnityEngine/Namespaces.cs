// Stand-in for Unity namespaces that the game only imports (UnityEngine.UIElements, UnityEngine.Serialization,
// UnityEngine.Rendering.VirtualTexturing): one plain type each, so that the namespace exists.
namespace UnityEngine.UIElements
{
    public class VisualElement { }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.Rendering.VirtualTexturing
{
    public static class Streaming { }
}
