/*
 * PlayerPrefs with bools (stored as 1 or 0) and dates (stored as DateTime.ToBinary text).
 */
using System;
using UnityEngine;

namespace VALRABEX.Utils
{
    /// <summary>
    /// (stubs note below)
    /// </summary>
    public static class PlayerPrefsEx
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            // Only a stored 1 reads as true. A key holding 2 or -1 gives false, whatever the
            // default is.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            // A key that exists but holds no long-integer text makes long.Parse throw. One written
            // by SetInt is an example, since GetString then gives an empty string.
            return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key)));
        }

        public static void SetDateTime(string key, DateTime value)
        {
            // ToBinary keeps the value's Kind, so GetDateTime gives back a Local, Utc or
            // unspecified DateTime as it was stored.
            PlayerPrefs.SetString(key, value.ToBinary().ToString());
        }
    }
}
