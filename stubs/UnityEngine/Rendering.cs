// Stand-in for the Unity engine's assets and renderers (UnityEngine): Resources, PlayerPrefs,
// TextAsset, Sprite, Material, the renderers, TextMesh, AudioSource and the Animator. Nothing is
// drawn or heard; the components keep the values the game sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }
        /// <summary>
        /// Fixed at 100 in this stub, which is Unity's import default, while in Unity each sprite
        /// carries its own pixels-per-unit value.
        /// </summary>
        public float pixelsPerUnit { get { return 100f; } }
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: TextAsset from .csv or .txt, Sprite from
    /// .png (its rect the image's size); null when missing.
    /// </summary>
    public static class Resources
    {
        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(Root, path);
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".csv", ".txt" })
                {
                    if (File.Exists(basePath + ext))
                    {
                        return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(basePath + ext) };
                    }
                }
            }
            else if (typeof(T) == typeof(Sprite) && File.Exists(basePath + ".png"))
            {
                byte[] header = new byte[24];
                using (FileStream f = File.OpenRead(basePath + ".png"))
                {
                    f.ReadExactly(header, 0, header.Length);
                }
                // The PNG header holds the width and height as big-endian ints at bytes 16 and 20.
                int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
                int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
                return (T)(Object)new Sprite { name = Path.GetFileName(path), rect = new Rect(0, 0, width, height) };
            }
            return null;
        }
    }

    /// <summary>
    /// Kept in a file between runs, as a phone keeps them: the file the environment variable
    /// PLAYER_PREFS_FILE names, or PlayerPrefs.prefs in the working folder.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE");
                return string.IsNullOrEmpty(path) ? "PlayerPrefs.prefs" : path;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Writes the whole file on every change, where Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s;
            float v;
            return Values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public float time = 0.5f;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioSource : Behaviour
    {
        float level = 1f;
        public int playedCount;

        /// <summary>
        /// Kept between 0 and 1, as the engine keeps it.
        /// </summary>
        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        public void PlayOneShot(AudioClip clip)
        {
            playedCount++;
        }
    }

    /// <summary>
    /// SetTrigger and Play remember the state; on the next frame the clip runs at once: its events
    /// at the start and end call aniBegin then aniEnd on the object's scripts. An animator also
    /// plays its default clip when its object becomes active.
    /// </summary>
    public class Animator : Behaviour
    {
        int pendingFrame = -1;

        public string state { get; private set; }

        public void SetTrigger(string name)
        {
            state = name;
            pendingFrame = Engine.frameCount;
        }

        public void Play(string stateName)
        {
            SetTrigger(stateName);
        }

        internal void OnEnabled()
        {
            pendingFrame = Engine.frameCount;
        }

        internal void Advance()
        {
            if (pendingFrame < 0 || pendingFrame >= Engine.frameCount || !isActiveAndEnabled)
            {
                return;
            }
            pendingFrame = -1;
            gameObject.SendMessage("aniBegin");
            if (!destroyed && gameObject.activeInHierarchy)
            {
                gameObject.SendMessage("aniEnd");
            }
        }
    }
}
