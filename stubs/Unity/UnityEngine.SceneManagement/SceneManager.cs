// Stand-in for the Unity engine's UnityEngine.SceneManagement: the scripts only name the
// namespace; the start builds the one scene it runs.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
