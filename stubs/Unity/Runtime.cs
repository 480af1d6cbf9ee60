// Stands in for Unity's runtime services: Application, Debug, PlayerPrefs, Resources, Input and
// KeyCode, coroutines (Coroutine, WaitForSeconds), AsyncOperation, the inspector attributes,
// UnityEngine.SceneManagement.SceneManager and UnityEngine.VR.InputTracking.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            // This is one fixed directory on every platform, created on each read.
            get { return Directory.CreateDirectory("/data/data/oblevan.me.phone.vr/files").FullName; }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }

    // Every change is written through to <persistentDataPath>/PlayerPrefs.txt, one "key=value" a line.
    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, int> Read()
        {
            Dictionary<string, int> prefs = new Dictionary<string, int>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int eq = line.LastIndexOf('=');
                    if (eq > 0)
                    {
                        prefs[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                    }
                }
            }
            return prefs;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in prefs)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// This is empty because SetInt already writes the file. In Unity, Save writes out changes
        /// held in memory.
        /// </summary>
        public static void Save()
        {
        }
    }

    // Reads Resources/<path>.png beside the program into a Sprite named after the file.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// A Sprite is made whatever type is asked for, so Load&lt;Texture2D&gt; gives null here
        /// where Unity would return the texture. A file that LoadImage rejects still yields a
        /// sprite of the 2x2 texture.
        /// </summary>
        public static Object Load(string path, System.Type systemTypeInstance)
        {
            string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file))
            {
                return null;
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(file));
            texture.name = Path.GetFileName(path);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            sprite.name = texture.name;
            return sprite;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Home = 278
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.s_KeysDown.Contains(key);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal int m_Frame;
        internal float m_Until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal string m_Scene;

        public bool allowSceneActivation { get; set; } = true;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // The switch happens at the end of the frame (UnityStandIn.Engine.RunFrame).
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.s_PendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.m_Scene = sceneName;
            Engine.s_PendingAsync = operation;
            return operation;
        }
    }
}

namespace UnityEngine.VR
{
    // No head tracking here: recentring turns the main camera back to straight ahead.
    public static class InputTracking
    {
        public static void Recenter()
        {
            Camera main = Camera.main;
            if (main != null)
            {
                main.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
