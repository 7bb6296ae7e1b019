// Stand-in for small parts of Unity's outside namespaces: UnityEngine.Serialization (FormerlySerializedAs, which only
// names the field's older names), UnityEngine.TextCore (imported by the game but none of it is called: only its
// FaceInfo type is here so that the namespace exists), UnityEngine.Rendering.Universal (imported, none of it called:
// only UniversalAdditionalCameraData so that the namespace exists) and URP 10's 2D light,
// UnityEngine.Experimental.Rendering.Universal.Light2D (no drawing: it keeps its intensity).

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo { }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour { }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : MonoBehaviour
    {
        public float intensity = 1f;
    }
}
