// Stand-in for Unity's scene management and for the TextMeshPro, Input System and EventSystems
// packages: only what the scripts of src/ call, plus the parts marked "Host-only".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static string[] buildScenes = new string[0]; // Host-only: scene names in build order
        private static Scene active;

        // The host builds the loaded scene's objects here.
        public static event Action<Scene> sceneLoaded;

        public static int sceneCountInBuildSettings => buildScenes.Length;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(Array.IndexOf(buildScenes, sceneName));

        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var go in GameObject.all.Where(g => !g.keep).ToList())
                Object.Destroy(go);
            active = new Scene { name = buildScenes[sceneBuildIndex], buildIndex = sceneBuildIndex };
            sceneLoaded?.Invoke(active);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private static readonly List<InputAction> enabledActions = new List<InputAction>();
        private readonly string binding;

        public event Action<CallbackContext> performed;

        public InputAction(string name = null, string binding = null)
        {
            this.binding = binding;
        }

        public void Enable()
        {
            if (!enabledActions.Contains(this))
                enabledActions.Add(this);
        }

        public void Disable() => enabledActions.Remove(this);

        // Host-only: presses the control at this path, such as "<Keyboard>/escape".
        public static void Press(string path)
        {
            foreach (var action in enabledActions.Where(a => a.binding == path).ToList())
                action.performed?.Invoke(new CallbackContext());
        }

        public struct CallbackContext
        {
        }
    }
}
