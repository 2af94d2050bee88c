/*
 * Base for overlay panels that slide in horizontally from one screen width off to the side. Start
 * pauses the game by sliding the panel in. HidePanelMain slides it out and then resumes the game,
 * unsubscribes from day/night notifications and destroys the canvas. Subclasses react through the
 * DidShow and DidHide hooks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CanvasGame : MonoBehaviour
{
    public GameObject panelBgr;
    public GameObject panelMain;
    public enum AppearanceFrom {
        None,
        Left,
        Right,
    };
    public AppearanceFrom appearanceFrom = AppearanceFrom.Left;

    private Vector3 originalPos;
    private Vector3 hidePos;

    public virtual void Start()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, "UpdateDayNightMode");

        // Both positions are taken from the screen size once, at Start.
        originalPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
        hidePos = GetHidePos();
        ShowPanelMain();
        UpdateDayNightMode();
    }
    
    protected void PauseGame()
    {
        // The null check lets these panels run without a game controller present.
        if (GameController.instance)
        {
            GameController.instance.gameState = GameController.GameState.Pause;
        }
    }
    
    protected void ResumeGame()
    {
        if (GameController.instance)
        {
            GameController.instance.gameState = GameController.GameState.Playing;
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// For a 1080 by 1920 screen from Left, this gives (-540, 960), against a centre of (540, 960);
    /// None leaves the panel at the centre.
    /// </summary>
    Vector3 GetHidePos()
    {
        Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
        if (appearanceFrom == AppearanceFrom.Right)
        {
            pos += new Vector3(Screen.width, 0, 0);
        } else if (appearanceFrom == AppearanceFrom.Left)
        {
            pos -= new Vector3(Screen.width, 0, 0);
        }
        return pos;
    }
    
    public virtual void ShowPanelMain()
    {
        // The game stays paused until DidHidePanelMain runs.
        this.PauseGame();

        panelMain.transform.position = this.hidePos;
        Sequence seq = DOTween.Sequence();
        seq.Append(panelMain.transform.DOMove(this.originalPos, 0.3f));
        seq.AppendCallback(() => { DidShowPanelMain(); });
        seq.Play();
    }
    
    public virtual void HidePanelMain()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(panelMain.transform.DOMove(this.hidePos, 0.3f));
        seq.AppendCallback(() => { DidHidePanelMain(); });
        seq.Play();
    }

    public virtual void DidHidePanelMain()
    {
        this.ResumeGame();
        // The observer is removed before Destroy, so later notifications don't reach the destroyed
        // panel.
        NotificationCenter.DefaultCenter.RemoveObserver(this, "UpdateDayNightMode");
        Destroy(gameObject);
    }
    
    protected void UpdateDayNightMode()
    {
        GameData gameData = GameData.GetSharedGameData();
        Color color = gameData.isDay ? GlobalServices.colorBackgroundDay : GlobalServices.colorBackgroundNight;
        panelMain.GetComponent<Image>().color = color;
    }

    public virtual void DidShowPanelMain()
    {
    }
}
