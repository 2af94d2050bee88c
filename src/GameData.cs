/*
 * Keeps best scores, a magic-hat count and day, ads and audio flags in PlayerPrefs. One shared
 * instance is loaded lazily on the first request. Save writes every field back, storing booleans
 * as 1 or 0 ints, and Load rebuilds a fresh object from those keys. CreateNewGameData swaps in
 * defaults without touching stored values.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GameData
{
    public class UnsupportedMatchFormatException : Exception
    {
        public UnsupportedMatchFormatException(string message) : base(message) { }
    }

    static string KEY_BEST_SCORE_HEX = "bestScoreHex";
    static string KEY_BEST_SCORE_SQUARE = "bestScoreSquare";
    static string KEY_NUM_MAGIC_HATS = "numMagicHats";
    static string KEY_IS_DAY = "isDay";
    static string KEY_IS_ADS_REMOVED = "isAdsRemoved";
    static string KEY_IS_SOUND_OFF = "isSoundOff";
    static string KEY_IS_MUSIC_OFF = "isMusicOff";
    const int Header = 600673;
    private static GameData sharedGameData;


    public int bestScoreHex;
    public int bestScoreSquare;
    public int numMagicHat;
    public bool isDay;
    public bool isAdsRemoved;
    public bool isSoundOff = true;
    public bool isMusicOff = true;

    public GameData() {
        this.bestScoreHex = 0;
        this.bestScoreSquare = 0;
        this.numMagicHat = 0;
        this.isDay = false;
        this.isAdsRemoved = false;
        this.isSoundOff = true;
        this.isMusicOff = true;
    }

    /// <summary>
    /// Only the first call reads PlayerPrefs. Later calls return the same object, so changes made
    /// anywhere are seen everywhere until the next Save.
    /// </summary>
    public static GameData GetSharedGameData()
    {
        if (sharedGameData == null)
        {
            sharedGameData = GameData.Load();
        }
        return sharedGameData;
    }
    /// <summary>
    /// Nothing is written here. The stored values remain until Save runs on the new instance.
    /// </summary>
    public static void CreateNewGameData() {
        sharedGameData = new GameData();
    }

    public void Save()
    {
        PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX, this.bestScoreHex);
        PlayerPrefs.SetInt(KEY_BEST_SCORE_SQUARE, this.bestScoreSquare);
        PlayerPrefs.SetInt(KEY_NUM_MAGIC_HATS, this.numMagicHat);

        PlayerPrefs.SetInt(KEY_IS_DAY, (this.isDay?1:0));
        PlayerPrefs.SetInt(KEY_IS_ADS_REMOVED, (this.isAdsRemoved ? 1 : 0));
        PlayerPrefs.SetInt(KEY_IS_MUSIC_OFF, (this.isMusicOff ? 1 : 0));
        PlayerPrefs.SetInt(KEY_IS_SOUND_OFF, (this.isSoundOff ? 1 : 0));
    }

    public static GameData Load()
    {
        GameData gameData = new GameData();
        // A missing score key reads as 0.
        gameData.bestScoreSquare = PlayerPrefs.GetInt(KEY_BEST_SCORE_SQUARE);
        gameData.bestScoreHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX);
        // A missing key grants 3 hats. After a Save the key exists, so a saved 0 is then kept.
        if (!PlayerPrefs.HasKey(KEY_NUM_MAGIC_HATS)) {
            gameData.numMagicHat = 3;
        }
        else {
            gameData.numMagicHat = PlayerPrefs.GetInt(KEY_NUM_MAGIC_HATS);
        }
        // Any stored value other than 1 reads as false.
        gameData.isDay = (PlayerPrefs.GetInt(KEY_IS_DAY) == 1 ? true : false);
        gameData.isAdsRemoved = (PlayerPrefs.GetInt(KEY_IS_ADS_REMOVED) == 1 ? true : false);
        // A missing key reads as 0, so on a first run both audio flags become false even though
        // the constructor sets them to true.
        gameData.isMusicOff = (PlayerPrefs.GetInt(KEY_IS_MUSIC_OFF) == 1 ? true : false);
        gameData.isSoundOff = (PlayerPrefs.GetInt(KEY_IS_SOUND_OFF) == 1 ? true : false);
        return gameData;
    }
}
