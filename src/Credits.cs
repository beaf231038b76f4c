/*
 * Fills the credit labels from one developerInfo entry and hides each label whose field is empty.
 * A hidden label is never re-shown here.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

	public UILabel empoloymentLabel;
	public UILabel nameNameLabel;
	public UILabel nameLastNameLabel;

	public void UpdateLabel(int i)
	{
		if (string.IsNullOrEmpty (InfoSettings.Instance.developerInfo [i].employment)) 
		{
			empoloymentLabel.gameObject.SetActive(false);
		}
		else
		{
			empoloymentLabel.text = InfoSettings.Instance.developerInfo [i].employment;
		}

		if (string.IsNullOrEmpty (InfoSettings.Instance.developerInfo [i].name)) {
			nameNameLabel.gameObject.SetActive (false);
		} else {
			nameNameLabel.text = InfoSettings.Instance.developerInfo[i].name;
		}

		if (string.IsNullOrEmpty (InfoSettings.Instance.developerInfo [i].lastName)) {
			nameLastNameLabel.gameObject.SetActive (false);
		} else {
			nameLastNameLabel.text = LocalizationDescription(InfoSettings.Instance.developerInfo[i].lastName);
		}
	}

	/// <summary>
	/// Replaces the "###VERSION###" token with Version.BundleVersion; other text is returned
	/// unchanged.
	/// </summary>
	private string LocalizationDescription(string text)
	{
		if (text.Contains ("###VERSION###")) 
		{
			return text.Replace("###VERSION###", Version.BundleVersion);
		}
		
		return text;
	}
}
