// Host API of the engine stand-in, beyond Unity's: what the editor and the player would do.
// Only the example and the tests call it; the game's scripts never do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        // Clears every object, scene, prefab, input, time and error; PlayerPrefs come from the
        // given file (null: an empty store in memory).
        public static void Reset(string prefsFile = null)
        {
            foreach (GameObject go in Engine.Live().Where(g => g.transform.parent == null).ToArray()) Engine.DestroyNow(go);
            Engine.objects.Clear();
            Engine.scenes.Clear();
            Engine.resources.Clear();
            Engine.delayed.Clear();
            Engine.doomed.Clear();
            Engine.pendingLevel = null;
            Application.loadedLevelName = "";
            Application.openedURLs.Clear();
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            Physics.Reset();
            Debug.errors.Clear();
            AudioListener.pause = false;
            PlayerPrefs.Open(prefsFile);
        }

        public static void Scene(string name, Action build) { Engine.scenes[name] = build; }

        public static void LoadLevel(string name) { Engine.LoadNow(name); }

        // A prefab: an object kept as an asset under a Resources path, outside the scene, so
        // its scripts get no messages until it is instantiated.
        public static GameObject Prefab(string path, string name, params Type[] components)
        {
            var go = new GameObject(name) { isAsset = true };
            foreach (Type c in components) go.AddComponent(c);
            Engine.resources[path] = go;
            return go;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        public static void PressKey(KeyCode key)
        {
            Input.down.Add(key);
        }

        public static void HoldKey(KeyCode key, bool held)
        {
            if (held && Input.held.Add(key)) Input.down.Add(key);
            if (!held) Input.held.Remove(key);
        }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }

        public static IEnumerable<GameObject> Objects { get { return Engine.Live(); } }

        public static IEnumerable<KeyValuePair<string, object>> Prefs { get { return PlayerPrefs.values; } }
    }
}
