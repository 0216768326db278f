// Stand-in for Unity's scene loading: a scene is removed and built again by the builder that the host registers under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static readonly Dictionary<string, Action> builders = new();

    public static void LoadScene(string sceneName)
    {
        Engine.clear();
        builders[sceneName]();
    }
}
