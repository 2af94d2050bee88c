/*
 * Pause panel. Continue slides it away, which resumes play. Home loads the home scene straight
 * away without the slide-out. Replay restarts the game, then hides the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasPause : CanvasGame
{
    void Update()
    {
        
    }

    public void ButtonContinue()
    {
        HidePanelMain();
        
        Firebase.Analytics.FirebaseAnalytics.LogEvent("game_click_continue");
    }
    
    public void ButtonHome()
    {
        GlobalServices.instance.PlayButtonSound();
        // The scene is loaded directly, so the panel is never hidden and DidHidePanelMain doesn't
        // run.
        SceneManager.LoadScene("Home");
        
        Firebase.Analytics.FirebaseAnalytics.LogEvent("game_click_home");
    }

    public void ButtonReplay()
    {
        GameController.instance.Replay();
        HidePanelMain();
        
        Firebase.Analytics.FirebaseAnalytics.LogEvent("game_click_replay");
    }
    
    public void ButtonRemoveAds()
    {
        GlobalServices.instance.purchaser.BuyRemoveAds();
        
        Firebase.Analytics.FirebaseAnalytics.LogEvent("game_click_removeads");
    }
}
