// Stand-in for the Unity engine's UI, event system, scene management and events namespaces.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color;
        public int fontSize = 14;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Dropdown : Component
    {
        public int value;

        public void SetValueWithoutNotify(int input)
        {
            value = input;
        }
    }

    public class Toggle : Component
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The host's builder of each scene, by name.
        /// </summary>
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        // Scenes load one at a time, so the first loaded scene is the current one.
        static string loaded;

        /// <summary>
        /// Tears the scene down and builds it again with the host's builder.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.Clear();
            loaded = sceneName;
            builders[sceneName]();
            PlayerLoop.Begin();
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene { name = loaded };
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// Only so that the scripts' using of this namespace compiles; they call nothing in it.
    /// </summary>
    public class UnityEvent
    {
    }
}
