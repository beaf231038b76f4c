/*
 * Confirmation dialog with a title, a body, yes and cancel buttons that show an icon or localized
 * text, and an optional countdown. The countdown uses real time, so it keeps running while
 * Time.timeScale is changed. When it reaches zero, the onTimeOut callback runs, or onCancel if
 * there is none. The button handlers differ only in whether the popup closes before or after the
 * callback.
 */
#pragma warning disable 0649
#pragma warning disable 0169
using UnityEngine;
using System;

public class ConfirmPopup : Popup {

	public UILabel			lblTitle;
	public UILabel			lblText;

	public UILabel			timer;
	public UISprite			timerSprite;
	public string			timerText;

	public TimerType		timerType = TimerType.Digital;

	public GameObject		buttonCancelIcon;
	public GameObject		buttonCancelText;

	public GameObject		buttonYesIcon;
	public GameObject		buttonYesText;

	public GameObject 		PausePopup;

	private float 			prevTime;
	private float 			lifetime;
	private float			maxLifetime;
	private bool			_localizeTexts = true;

	/// <summary>
	/// Setting this also stores the starting value for the fill ratio and restarts the real-time
	/// reference point.
	/// </summary>
	public float Lifetime {
		get {
			return lifetime;
		}
		set {
			lifetime = value; 
			maxLifetime = lifetime;
			prevTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// An empty value shows the icon and hides the text; any other value is passed through
	/// Localization.Get.
	/// </summary>
	public string txtYes {
		get { return (buttonYesText != null) ? buttonYesText.GetComponentInChildren<UILabel>().text : null; }
		set {
			if (string.IsNullOrEmpty (value)) {
				if (buttonYesIcon != null)
					buttonYesIcon.SetActive (true);
				if (buttonYesText != null)
					buttonYesText.SetActive (false);
			} else {
				if (buttonYesIcon != null)
					buttonYesIcon.SetActive (false);
				if (buttonYesText != null) {
					buttonYesText.SetActive(true);
					buttonYesText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
				}
			}
		}
	}
	public string txtCancel {
		get { return (buttonCancelText != null) ? buttonCancelText.GetComponentInChildren<UILabel>().text : null; }
		set {
			
			if (string.IsNullOrEmpty (value)) {
				if (buttonCancelIcon != null)
					buttonCancelIcon.SetActive (true);
				if (buttonCancelText != null)
					buttonCancelText.SetActive (false);
			} else {
				if (buttonCancelIcon != null)
					buttonCancelIcon.SetActive (false);
				if (buttonCancelText != null) {
					buttonCancelText.SetActive (true);
					buttonCancelText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
				}
			}
		}
	}
		/// <summary>
		/// An empty value disables the label. LocalizeTexts must be set before this for raw text to
		/// stay unlocalized.
		/// </summary>
		public string title {
		get { return (lblTitle != null) ? lblTitle.text : null;}
		set { 
			if (lblTitle != null) {
				if (string.IsNullOrEmpty (value)) {
					lblTitle.enabled = false;
				} else {
					if(_localizeTexts)
						lblTitle.text = Localization.Get(value);
					else
						lblTitle.text = value;
				}
			}
		}
	}
	public string text {
		get { return (lblText != null) ? lblText.text : null; }
		set { 
			if (lblText != null) {
				if (string.IsNullOrEmpty (value)) {
					lblText.enabled = false;
				} else {
					if(_localizeTexts)
						lblText.text = Localization.Get(value);
					else
						lblText.text = value;
				}
			}
		}
	}

	public bool LocalizeTexts {
		get {
			return _localizeTexts;
		}
		set {
			_localizeTexts = value;
		}
	}

	// Use this for initialization
	void Awake () {
		// Starts both buttons in icon mode.
		txtYes = null;
		txtCancel = null;
	}

	void Start () {
		prevTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		// Once lifetime is clamped to 0, this early return stops the timer, so the timeout
		// callback runs only once.
		if ((timer == null) || (lifetime == 0))
			return;
		lifetime-=Time.realtimeSinceStartup-prevTime;
		lifetime = Mathf.Clamp (lifetime, 0, int.MaxValue);
		if (timerType == TimerType.Digital) {
			TimeSpan span = TimeSpan.FromSeconds (lifetime);
			// For example, 75.4 seconds shows as "01:15"; timerText, if set, is a format string
			// that receives this as {0}.
			string text = String.Format ("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
			if (!string.IsNullOrEmpty (timerText)) {
				timer.text = String.Format(timerText, text);
			} else {
				timer.text = text;
			}
		} else if (timerType == TimerType.AnalogShort) {
			// Truncates toward zero, so 75.9 shows as "75".
			string text = ((int)lifetime).ToString();
			if (!string.IsNullOrEmpty (timerText)) {
				timer.text = String.Format(timerText, text);
			} else {
				timer.text = text;
			}
			if(timerSprite!=null) {
				timerSprite.GetComponent<UISprite>().fillAmount = lifetime/maxLifetime;                
			}
		} else {
			string text = String.Format("{0:D2}", (int)lifetime);
			if (!string.IsNullOrEmpty (timerText)) {
				timer.text = String.Format(timerText, text);
			} else {
				timer.text = text;
			}
			if(timerSprite!=null) {
				timerSprite.GetComponent<UISprite>().fillAmount = lifetime/maxLifetime;                
			}
		}
		if (lifetime <= 0) {
			if (this.onTimeOut != null) {
				this.OnTimeOut();
			}
			else if (this.onCancel != null) {
				this.onCancel ();
			}
		} else {		
			prevTime = Time.realtimeSinceStartup;
		}

	}
	void OnTimeOut() {
		PopupStack.Instance.ClosePopup ();
		this.onTimeOut ();
	}

	void SM_OnYes() {
		PopupStack.Instance.ClosePopup ();
		if (onChoice1 != null)
			onChoice1 ();
	}
	/// <summary>
	/// Runs the callback while this popup is still on the stack, then closes it.
	/// </summary>
	void SM_OnYesCloseAfterCallback() {		
		if (onChoice1 != null)
			onChoice1 ();
		PopupStack.Instance.ClosePopup ();
	}
	public void SM_OnYesWithoutClose() {
		PopupStack.Instance.ClosePopup ();
		if (onChoice1 != null)
			onChoice1 ();
	}
	public void SM_OnCancel() {		
		PopupStack.Instance.ClosePopup ();
		if (onCancel != null)
			onCancel ();
	}
	void SM_OnCancelCloseAfterCallback() {		
		if (onCancel != null)
			onCancel ();
		PopupStack.Instance.ClosePopup ();
	}
}
