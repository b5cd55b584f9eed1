// Namespaces that the game's files import without using a type from them (TMPro, UnityEngine.Video, Profiling, Networking,
// Animations, Assertions, UI.Extensions): one type each, so the namespace exists.
namespace TMPro { public class TextMeshProUGUI : UnityEngine.UI.Text { } }
namespace UnityEngine.Video { public sealed class VideoPlayer : Behaviour { } }
namespace UnityEngine.Profiling { public static class Profiler { } }
namespace UnityEngine.Networking { public class UnityWebRequest { } }
namespace UnityEngine.Animations { public interface IConstraint { } }
namespace UnityEngine.Assertions { public static class Assert { } }
namespace UnityEngine.UI.Extensions { public class ScrollSnapBase : MonoBehaviour { } }
