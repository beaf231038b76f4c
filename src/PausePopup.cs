/*
 * In-game pause menu: replay, return to menu, resume, reset the tutorial after confirmation, and
 * toggle mute options. Each time it is enabled, it refreshes the best score and the toggle states.
 */
using UnityEngine;

public class PausePopup : Popup {

	public UILabel bestScore;
	public UIToggle soundButton;
	public UIToggle musicButton;
	public GameObject confirmPopup;

	/// <summary>
	/// Restores normal time scale before resetting the tutorial and reloading the scene, then
	/// closes the popup.
	/// </summary>
	private void YesButton () {
		Time.timeScale = 1;
		TutorialController.Instance.ResetTutorial (true);
		GameController.Instance.OnReloadScene();
		PopupStack.Instance.ClosePopup();
	}
	
	private void NoButton () {
		
	}
	
	public void OnConfirmPopupEvent () {
		// NoButton does nothing, so declining only dismisses the confirmation.
		PopupStack.Instance.ShowConfirm(Localization.Get("constResetTutorial"), string.Empty, Localization.Get("constNo"), Localization.Get("constYes"), NoButton , YesButton, false);
	}
	
	public void OnReplayEvent () {
		Time.timeScale = 1f;
		GameController.Instance.OnReloadScene();
		PopupStack.Instance.ClosePopup ();	
	}
	
	public void OnBackMenuEvent () {
		Time.timeScale = 1f;
		GameController.Instance.SaveData();
		// Saves before leaving and resets tutorial values, so the next run starts cleanly.
		FindObjectOfType<MainViewManager> ().OnMenuViewEvent ();
		TutorialController.Instance.ResetValues();
		PopupStack.Instance.ClosePopup ();
	}
	
	void OnEnable() {
		bestScore.text = PlayerInfo.Instance.BestScore.ToString();
		ChangeToggles ();
	}
	
	public void OnContinionEvent () {
		GameController.Instance.ResumeGame (0.6f);
		PopupStack.Instance.ClosePopup ();
	}
	
	private void ChangeToggles () {
		// The toggles mirror the mute options directly, so a checked toggle means muted.
		musicButton.value = GameSettings.Instance.GetBoolOption (GameSettings.Options.MUSIC_MUTE);
		soundButton.value = GameSettings.Instance.GetBoolOption (GameSettings.Options.SOUND_MUTE);
	}
	
	public void OnChangePlayMusicEvent (bool isActive) {
		GameSettings.Instance.SetBoolOption (GameSettings.Options.MUSIC_MUTE, isActive);
	}
	
	public void OnChangePlaySoundEvent (bool isActive) {
		GameSettings.Instance.SetBoolOption (GameSettings.Options.SOUND_MUTE, isActive);
	}
}
