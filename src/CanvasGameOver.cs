/*
 * Game-over panel. It slides in, shows the best score for the current mode, shows an interstitial
 * ad and plays a sound. It then counts the score text up from 0 to the game's score.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameOver : CanvasGame
{
    public Text textScore;
    public Text textBestScore;
    public AudioSource audioSourceScoreRun;

    public override void Start()
    {
        base.Start();

        if (GameController.instance.isHex)
        {
            textBestScore.text = GameData.GetSharedGameData().bestScoreHex.ToString();
        }
        else
        {
            textBestScore.text = GameData.GetSharedGameData().bestScoreSquare.ToString();
        }

        GlobalServices.instance.ShowInterstitial();
        GlobalServices.instance.PlayAudioSource(audioSourceScoreRun);
        // Passes the text, 1.0, 0 and the final score to the count-up coroutine.
        StartCoroutine(Utilities.CoroutineIncreasePoint(textScore, 1.0f, 0, GameController.instance.score));
    }

    void Update()
    {
        
    }

    public void ButtonHome()
    {
        GameController.instance.Home();
        Firebase.Analytics.FirebaseAnalytics.LogEvent("gameover_click_home");
    }
    
    public void ButtonReplay()
    {
        // Hiding first means the game resumes when the slide-out ends, after Replay has run.
        HidePanelMain();
        GameController.instance.Replay();
        Firebase.Analytics.FirebaseAnalytics.LogEvent("gameover_click_replay");
    }
}
