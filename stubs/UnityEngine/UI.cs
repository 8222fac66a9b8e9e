// A stand-in for the Unity engine's UI and scene management: plain holders, and the scene registry
// that LoadScene rebuilds from.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
    }

    public class Slider : Component
    {
        public float maxValue = 1;
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

        public static Scene GetSceneByName(string name) => new Scene { buildIndex = scenes.FindIndex(s => s.name == name) };

        // At the end of the frame the running scene is destroyed and this one is built again.
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingLoad = scenes[sceneBuildIndex].build;

        // Host side: registers a scene's builder under its name, once, and loads it now.
        public static void Open(string name, Action build)
        {
            if (GetSceneByName(name).buildIndex < 0)
            {
                scenes.Add((name, build));
            }
            Engine.Load(scenes[GetSceneByName(name).buildIndex].build);
        }
    }
}
