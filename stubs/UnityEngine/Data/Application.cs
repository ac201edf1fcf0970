// Stands in for UnityEngine.Application and PlayerPrefs: the data folder, recorded URLs and quit, prefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        public static List<string> OpenedUrls = new List<string>();
        public static bool QuitCalled;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    persistentDataPath = Path.Combine(AppContext.BaseDirectory, "data");
                }
                return dataPath;
            }
            // Unity's persistentDataPath is read-only; this setter lets the host pick the folder,
            // creates it and reloads the prefs from it.
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Load();
            }
        }

        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Unity opens the URL in the system browser; here it is only recorded and printed.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("Application.OpenURL(" + url + ")");
        }

        /// <summary>
        /// Unlike Unity, Quit does not end the process; it only sets QuitCalled and saves the
        /// prefs.
        /// </summary>
        public static void Quit()
        {
            QuitCalled = true;
            PlayerPrefs.Save();
            Console.WriteLine("Application.Quit()");
        }
    }

    public static class PlayerPrefs
    {
        // key -> type letter (s, i, f) and value; written to <persistentDataPath>/playerprefs.txt on every change
        static Dictionary<string, KeyValuePair<char, string>> prefs = new Dictionary<string, KeyValuePair<char, string>>();

        static bool loaded;

        // the first use before the host sets a path loads the default folder's prefs
        static Dictionary<string, KeyValuePair<char, string>> Loaded()
        {
            if (!loaded)
            {
                Load();
            }
            return prefs;
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        internal static void Load()
        {
            loaded = true;
            prefs.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (line.Length < 2 || tab < 0)
                {
                    continue;
                }
                prefs[Unescape(line.Substring(1, tab - 1))] = new KeyValuePair<char, string>(line[0], Unescape(line.Substring(tab + 1)));
            }
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var p in prefs)
            {
                sb.Append(p.Value.Key).Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.Value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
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
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every Set rewrites the whole file at once, while Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, char type, string value)
        {
            Loaded()[key] = new KeyValuePair<char, string>(type, value);
            Save();
        }

        static string Get(string key, char type)
        {
            KeyValuePair<char, string> v;
            return Loaded().TryGetValue(key, out v) && v.Key == type ? v.Value : null;
        }

        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key)
        {
            return Loaded().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Loaded().Remove(key))
            {
                Save();
            }
        }
    }
}
