/*
 * Stores bool and DateTime values in PlayerPrefs, which only holds ints and strings, by encoding
 * them as int or string and decoding them on read.
 */
using UnityEngine;
using System;

public class MySys : MonoBehaviour {

    public static void Prefs_SetBool(string nam, bool val)
    {
        PlayerPrefs.SetInt(nam, (val) ? 1 : 0);
    }
    public static bool Prefs_GetBool(string nam, bool def)
    {
        // Stored as 1 or 0; any non-zero stored int reads back as true.
        return Convert.ToBoolean(PlayerPrefs.GetInt(nam, (def) ? 1 : 0));
    }

    public static void Prefs_SetTime(string nam, DateTime val)
    {
        // Saved in the current culture's default format, so a culture change can make it
        // unreadable later.
        PlayerPrefs.SetString(nam, val.ToString());
    }
    public static DateTime Prefs_GetTime(string nam, DateTime def)
    {
        string str = PlayerPrefs.GetString(nam, def.ToString());
        print("UserData Loaded... : " + nam + " = " + str);
        DateTime date;
        // A value that fails to parse returns def instead of throwing.
        if (DateTime.TryParse(str, out date))
        {
            return date;
        }
        return def;
    }
}
