// Stands in for the PlayerPrefsX helper script (not available from a package registry): bools and
// int/string/bool arrays kept in UnityEngine.PlayerPrefs, written from the game's callers.
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    /// <summary>Stored as "1;2;3".</summary>
    public static void SetIntArray(string key, int[] array)
    {
        PlayerPrefs.SetString(key, string.Join(";", array));
    }

    public static int[] GetIntArray(string key)
    {
        string text = PlayerPrefs.GetString(key, "");
        if (text == "")
        {
            return new int[0];
        }
        string[] parts = text.Split(';');
        int[] array = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            array[i] = int.Parse(parts[i]);
        }
        return array;
    }

    /// <summary>Each string stored as its length, ':', then the string itself (null as "").</summary>
    public static void SetStringArray(string key, string[] array)
    {
        StringBuilder text = new StringBuilder();
        foreach (string s in array)
        {
            string value = s ?? "";
            text.Append(value.Length).Append(':').Append(value);
        }
        PlayerPrefs.SetString(key, text.ToString());
    }

    public static string[] GetStringArray(string key)
    {
        string text = PlayerPrefs.GetString(key, "");
        var list = new System.Collections.Generic.List<string>();
        int i = 0;
        while (i < text.Length)
        {
            int colon = text.IndexOf(':', i);
            int length = int.Parse(text.Substring(i, colon - i));
            list.Add(text.Substring(colon + 1, length));
            i = colon + 1 + length;
        }
        return list.ToArray();
    }

    /// <summary>Stored as one '0' or '1' a value.</summary>
    public static void SetBoolArray(string key, bool[] array)
    {
        char[] text = new char[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            text[i] = array[i] ? '1' : '0';
        }
        PlayerPrefs.SetString(key, new string(text));
    }

    public static bool[] GetBoolArray(string key)
    {
        string text = PlayerPrefs.GetString(key, "");
        bool[] array = new bool[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            array[i] = text[i] == '1';
        }
        return array;
    }
}
