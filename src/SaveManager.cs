using UnityEngine;

/// <summary>
/// Settings kept in PlayerPrefs: mixer volumes in dB (0 by default) and the shop's first-visit
/// state (1 until the free upgrade is used, then 2).
/// </summary>
public static class SaveManager
{
    public static float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("MusicVolume", 0);
    }

    public static float GetEffectVolume()
    {
        return PlayerPrefs.GetFloat("EffectVolume", 0);
    }

    public static float GetVoiceVolume()
    {
        return PlayerPrefs.GetFloat("VoiceVolume", 0);
    }

    public static int GetFirstShopVisit()
    {
        return PlayerPrefs.GetInt("FirstShopVisit", 1);
    }

    public static void SaveFirstShopVisit(int value)
    {
        PlayerPrefs.SetInt("FirstShopVisit", value);
        PlayerPrefs.Save();
    }
}
