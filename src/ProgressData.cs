/*
 * Holds the saved game of both modes in one shared object, loaded from PlayerPrefs on first use
 * and written back whole by SaveGame.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The saved game of each mode, kept in PlayerPrefs as one JSON string.
/// </summary>
public class ProgressData
{
    static string KEY_PROGRESS_DATA = "progressData";
    private static ProgressData sharedProgressData;

    public GameProgress progressHex;
    public GameProgress progress1010;

    public static ProgressData GetSharedProgressData()
    {
        if (sharedProgressData == null)
        {
            // With no saved string, a fresh object with both progresses null is used.
            string json = PlayerPrefs.GetString(KEY_PROGRESS_DATA);
            sharedProgressData = string.IsNullOrEmpty(json) ? new ProgressData() : JsonConvert.DeserializeObject<ProgressData>(json);
        }
        return sharedProgressData;
    }

    public static void SaveGame()
    {
        PlayerPrefs.SetString(KEY_PROGRESS_DATA, JsonConvert.SerializeObject(GetSharedProgressData()));
        PlayerPrefs.Save();
    }
}
