// Stand-in for Unity's SceneManager: loads a scene that the host registered with EngineHost.RegisterScene.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Inside a frame the load happens at the end of that frame; outside one, at once.
    public static void LoadScene(string sceneName)
    {
        if (!EngineHost.scenes.ContainsKey(sceneName))
        {
            Debug.LogError("Scene '" + sceneName + "' is not registered.");
            return;
        }
        if (EngineHost.inFrame)
            EngineHost.pendingScene = sceneName;
        else
            EngineHost.Load(sceneName);
    }
}
