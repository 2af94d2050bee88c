/*
 * Each option button flips one flag in the shared GameData, saves it at once, applies it where
 * this code can and redraws all three button sprites from the flags. Start draws them first, so
 * the panel opens showing the saved state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Music, sound and day/night switches; each takes effect at once and is saved in GameData.
/// </summary>
public class CanvasOptions : CanvasGame
{
    public Image imageMusic;
    public Image imageSound;
    public Image imageDayNight;

    public override void Start()
    {
        base.Start();
        UpdateButtonImages();
    }

    public void ButtonMusic()
    {
        GameData gameData = GameData.GetSharedGameData();
        gameData.isMusicOff = !gameData.isMusicOff;
        gameData.Save();
        // Music is applied through GlobalServices right away; the sound flag below is only saved
        // and shown here.
        GlobalServices.instance.UpdateMusic();
        UpdateButtonImages();
    }

    public void ButtonSound()
    {
        GameData gameData = GameData.GetSharedGameData();
        gameData.isSoundOff = !gameData.isSoundOff;
        gameData.Save();
        UpdateButtonImages();
    }

    public void ButtonDayNight()
    {
        GameData gameData = GameData.GetSharedGameData();
        gameData.isDay = !gameData.isDay;
        gameData.Save();
        // Day/night reaches every component observing UpdateDayNightMode, each getting a message
        // of that name.
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdateDayNightMode");
        UpdateButtonImages();
    }

    public void ButtonClose()
    {
        HidePanelMain();
    }

    void UpdateButtonImages()
    {
        GlobalServices gs = GlobalServices.instance;
        GameData gameData = GameData.GetSharedGameData();
        imageMusic.sprite = gameData.isMusicOff ? gs.spriteMusicOff : gs.spriteMusicOn;
        imageSound.sprite = gameData.isSoundOff ? gs.spriteSoundOff : gs.spriteSoundOn;
        imageDayNight.sprite = gameData.isDay ? gs.spriteDay : gs.spriteNight;
    }
}
