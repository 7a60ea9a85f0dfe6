/*
 * Logs shop purchases as Firebase Analytics events named by kind, each with the item's id and name
 * as parameters and, for a weapon, also its level.
 */
using Firebase.Analytics;

/// <summary>
/// Sends shop purchases to analytics.
/// </summary>
public static class FirebaseManager
{
    public static void LogCharacterUnlocked(int id, string name)
    {
        FirebaseAnalytics.LogEvent("character_unlocked", new Parameter("id", id), new Parameter("name", name));
    }

    public static void LogWeaponPurchased(int id, string name, int level)
    {
        FirebaseAnalytics.LogEvent("weapon_purchased", new Parameter("id", id), new Parameter("name", name), new Parameter("level", level));
    }
}
