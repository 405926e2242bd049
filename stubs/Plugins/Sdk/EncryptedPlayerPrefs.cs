// Stand-in for the EncryptedPlayerPrefs add-on (PlayerPrefs with the values scrambled on disk), with the
// members the game calls. The values are kept through PlayerPrefs under the same keys, as plain text:
// this machine's save file needs no scrambling.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

    public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

    public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }

    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
}
