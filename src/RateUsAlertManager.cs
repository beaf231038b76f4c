using UnityEngine;
using System;

public class RateUsAlertManager : MonoBehaviour {

	const string _dialogTag = "RateUsAlert";

	const string _neverAskAgainKey = "NeverAskAgainRateUs";
	const string _lastTimeAskedKey = "LastTimeAskedRateUs";

	public string androidId;
	public string iosId;

	public float rateUsLaterTime = 180f;

	
	static RateUsAlertManager _instance;

	public static RateUsAlertManager Instance { get { return _instance; } }

	public void TriggerAlert()
	{

		if(Application.internetReachability != NetworkReachability.NotReachable && !PlayerPrefsExt.HasKey(_neverAskAgainKey))
		{
			if(!PlayerPrefsExt.HasKey(_lastTimeAskedKey) || (DateTime.Now - TimeFromUnixTimestamp(int.Parse(PlayerPrefsExt.GetString(_lastTimeAskedKey)))).TotalSeconds > rateUsLaterTime )
			{

				string message = string.Empty;
				#if UNITY_IOS
				message = "rate_us_alert_message_ios";
				#else
				message = "rate_us_alert_message_android";
				#endif

			NativePluginManager.ShowAlert(_dialogTag,
			                              Localization.Get("rate_us_alert_title"),
			                              Localization.Get(message),
			                              Localization.Get("rate_us_alert_positive_button"),
			                              Localization.Get("rate_us_alert_neutral_button"),     
			                              null, 
			                              true,
			                              null);

				PlayerPrefsExt.SetString(_lastTimeAskedKey, UnixTimestampFromDateTime (DateTime.Now).ToString());
				PlayerPrefsExt.Save();
			}
		}
	}

	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		NativePluginManager.OnPositiveButtonClickEvent += PositiveButtonClickEvent;
		NativePluginManager.OnNeutralButtonClickEvent += NeutralButtonClick;
		NativePluginManager.OnNegativeButtonClickEvent += NegativeButtonClick;
		NativePluginManager.OnDialogCancelEvent += DialogCancel;
		
	}
	
	void OnDisable()
	{
		NativePluginManager.OnPositiveButtonClickEvent -= PositiveButtonClickEvent;
		NativePluginManager.OnNeutralButtonClickEvent -= NeutralButtonClick;
		NativePluginManager.OnNegativeButtonClickEvent -= NegativeButtonClick;
		NativePluginManager.OnDialogCancelEvent -= DialogCancel;
	}
	
	void PositiveButtonClickEvent (string dialogTag)
	{
		if(dialogTag == _dialogTag)
		{
			NativePluginManager.OpenReviewPage(
			#if UNITY_ANDROID
				androidId
			#else
				iosId
			#endif
				);
			NegativeButtonClick(dialogTag);
		}
	}

	void NeutralButtonClick (string dialogTag)
	{
		if(dialogTag == _dialogTag)
		{
			PlayerPrefsExt.SetString(_lastTimeAskedKey, UnixTimestampFromDateTime (DateTime.Now).ToString());
			PlayerPrefsExt.Save();
		}
	}
	
	void NegativeButtonClick (string dialogTag)
	{
		if(dialogTag == _dialogTag)
		{
			PlayerPrefsExt.SetInt(_neverAskAgainKey, 1);
			PlayerPrefsExt.Save();
		}
	}
	
	void DialogCancel (string dialogTag)
	{
	}

	
	private DateTime TimeFromUnixTimestamp(int unixTimestamp)
	{
		return new DateTime (TimeUtils.epochTime.Ticks + unixTimestamp * TimeSpan.TicksPerSecond);
	}
	
	private long UnixTimestampFromDateTime(DateTime date)
	{
		long unixTimestamp = date.Ticks - TimeUtils.epochTime.Ticks;
		unixTimestamp /= TimeSpan.TicksPerSecond;
		return unixTimestamp;
	}
}
