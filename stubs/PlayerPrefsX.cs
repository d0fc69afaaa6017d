// Stand-in for PlayerPrefsX (an add-on over PlayerPrefs): a bool is an int 1/0 under its key; an
// array is one comma-separated string under its key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
    public static bool GetBool(string key) => PlayerPrefs.GetInt(key) == 1;

    public static void SetBoolArray(string key, bool[] values) { Set(key, values.Select(v => v ? "1" : "0")); }
    public static bool[] GetBoolArray(string key) => Get(key, s => s == "1");

    public static void SetIntArray(string key, int[] values) { Set(key, values.Select(v => v.ToString(CultureInfo.InvariantCulture))); }
    public static int[] GetIntArray(string key) => Get(key, s => int.Parse(s, CultureInfo.InvariantCulture));

    public static void SetFloatArray(string key, float[] values) { Set(key, values.Select(v => v.ToString(CultureInfo.InvariantCulture))); }
    public static float[] GetFloatArray(string key) => Get(key, s => float.Parse(s, CultureInfo.InvariantCulture));

    static void Set(string key, IEnumerable<string> items) { PlayerPrefs.SetString(key, string.Join(",", items)); }

    static T[] Get<T>(string key, Func<string, T> parse)
    {
        string saved = PlayerPrefs.GetString(key);
        return saved.Length == 0 ? new T[0] : saved.Split(',').Select(parse).ToArray();
    }
}
