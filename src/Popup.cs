using UnityEngine;

/// <summary>
/// Base of the popups that PopupStack opens: what to do on the first choice, on cancel and on time out.
/// </summary>
public class Popup : MonoBehaviour
{
	public Callback onChoice1;
	public Callback onCancel;
	public Callback onTimeOut;
}
