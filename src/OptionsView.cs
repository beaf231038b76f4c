/*
 * Mirrors settings onto the music, sound and notification toggles on every refresh, and writes
 * toggle changes back into the mute options.
 */
using UnityEngine;

public class OptionsView : BaseView
{
    public UIToggle musicButton, soundButton, notificationButton;

    protected override void PrefillView()
    {
        base.PrefillView();

        ChangeToggles();
    }

    void ChangeToggles()
    {
        musicButton.value = GameSettings.Instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE);
        soundButton.value = GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE);
        // On only when the stored value is 0; a missing key reads as -1, so the toggle is off.
        notificationButton.value = PlayerPrefsExt.GetInt("ShowNotification", -1) == 0;
    }    

    public void OnChangePlayMusicEvent(bool isActive)
    {
        GameSettings.Instance.SetBoolOption(GameSettings.Options.MUSIC_MUTE, isActive);
    }

    public void OnChangePlaySoundEvent(bool isActive)
    {
        GameSettings.Instance.SetBoolOption(GameSettings.Options.SOUND_MUTE, isActive);
    }
}
