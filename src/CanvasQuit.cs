using UnityEngine;

/// <summary>
/// Quit dialog opened by the back key; didShow stays true from when it shows until it is gone, so
/// only one opens at a time.
/// </summary>
public class CanvasQuit : CanvasGame
{
    public static bool didShow = false;

    public override void ShowPanelMain()
    {
        didShow = true;
        base.ShowPanelMain();
    }

    public void ButtonQuit()
    {
        Application.Quit();
    }

    public void ButtonCancel()
    {
        HidePanelMain();
    }

    void OnDestroy()
    {
        didShow = false;
    }
}
