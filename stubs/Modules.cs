// Stand-in for the Unity engine's UI, TextMeshPro, visual effect and scene modules: they keep what
// the scripts set, for the player to read back.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;

            public void AddListener(Action call) => listeners += call;

            public void Invoke() => listeners?.Invoke();
        }
    }

    public class InputField : Component
    {
        public string text = "";
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Component
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetTexture(string name, Texture texture) => values[name] = texture;

        public void SetVector3(string name, Vector3 vector) => values[name] = vector;
    }
}

namespace UnityEngine.SceneManagement
{
    // No other scene is part of this project: a load is logged and recorded.
    public static class SceneManager
    {
        public static readonly List<string> requested = new List<string>();

        public static void LoadSceneAsync(string sceneName)
        {
            Debug.Log("Loading scene " + sceneName);
            requested.Add(sceneName);
        }
    }
}
