// Stand-in for Unity's scene loading and analytics: the calls the scripts make, passed to the host.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.LoadAsync(sceneName);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) => Console.WriteLine("Analytics: " + customEventName);
    }
}
