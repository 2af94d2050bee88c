/*
 * Magic-hat offer panel: both buttons slide the panel away, and Buy Now also starts a purchase.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CanvasMagicHat : CanvasGame
{
    void Update()
    {
    }

    public void ButtonBuyNow()
    {
        HidePanelMain();
        GlobalServices.instance.purchaser.Buy3MagicHats();
    }

    public void ButtonContinue()
    {
        HidePanelMain();
    }
}
