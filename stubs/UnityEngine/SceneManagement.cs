// Stand-in for the Unity engine: UnityEngine.SceneManagement and UnityEngine.Serialization, which the game
// imports but does not call.
namespace UnityEngine.SceneManagement { internal static class SceneManager { } }

namespace UnityEngine.Serialization { internal static class Serialization { } }
