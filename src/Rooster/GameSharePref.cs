/*
 * Stores the current level, which reads as 1 when it was never set, and marks a level as passed by
 * storing 1 under a key made for that level.
 */
using UnityEngine;

namespace Rooster
{
    /// <summary>
    /// The player's progress, kept in PlayerPrefs.
    /// </summary>
    public static class GameSharePref {
        public static int GetCurrentLevel() {
            return PlayerPrefs.GetInt("currentLevel", 1);
        }

        public static void SetCurrentLevel(int level) {
            PlayerPrefs.SetInt("currentLevel", level);
        }

        public static void Passlevel(int level) {
            PlayerPrefs.SetInt("passLevel" + level, 1);
        }
    }
}
