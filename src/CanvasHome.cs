/*
 * Home screen. It shows the higher of the hex and square best scores. Its buttons load the game
 * scenes, open the leaderboard, options or store page, or show a reward ad. Each button also logs
 * an analytics event.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class CanvasHome : MonoBehaviour
{
    public Text textBestScore;
    public Button buttonWatchAds;
    void Start()
    {
        GlobalServices.instance.UpdateDayNightMode();
        GameData gameData = GameData.GetSharedGameData();
        textBestScore.text = Mathf.Max(gameData.bestScoreHex, gameData.bestScoreSquare).ToString();

        RewardBasedVideoAd rewardAds = RewardBasedVideoAd.Instance;
        // The ad state is read only once here, so the button stays disabled if the ad loads later.
        buttonWatchAds.interactable = rewardAds.IsLoaded();
        
        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen ("Home", "Home");
    }

    void Update()
    {
    }

    public void ButtonPlay1010()
    {
        GlobalServices.instance.PlayButtonSound();
        // Scene names must match the scenes in the build.
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameSquare");
        
        Firebase.Analytics.FirebaseAnalytics.LogEvent("home_click_play_1010");
    }
    
    public void ButtonPlayHex()
    {
        GlobalServices.instance.PlayButtonSound();
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameHex");
        Firebase.Analytics.FirebaseAnalytics.LogEvent("home_click_play_hex");
    }
    
    public void ButtonLeaderboard()
    {
        Social.ShowLeaderboardUI();
        Firebase.Analytics.FirebaseAnalytics.LogEvent("home_click_leaderboard");
    }
    
    public void ButtonOptions()
    {
        // The options canvas prefab is loaded from Resources, and each press creates a new
        // instance of it.
        GameObject canvasOptionsPrefab = Resources.Load<GameObject>("Prefabs/Canvas/CanvasOptions");
        Instantiate(canvasOptionsPrefab);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("home_click_options");
    }
    
    public void ButtonRate()
    {
        // Opens the store page for this app's own identifier.
        Application.OpenURL("market://details?id="+Application.identifier);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("home_click_rate");
    }
    
    public void ButtonWatchAds()
    {
        GlobalServices.instance.ShowRewardAds();
        // Disabled after one use, until Home is loaded again.
        buttonWatchAds.interactable = false;
        Firebase.Analytics.FirebaseAnalytics.LogEvent("home_click_watch_ads");
    }
}
