/*
 * Shows a combo's name and score through UpdateLabels and, when the UnderGameOver message arrives,
 * moves both labels and the circle back to their local origin and hides the whole object.
 */
using UnityEngine;

public class ComboStaff : MonoBehaviour
{

	public UILabel comboName;
	public UILabel comboScore;
	public UITexture circleCombo;

    void OnEnable()
    {
        Messenger.AddListener("UnderGameOver", ResetPosition);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("UnderGameOver", ResetPosition);
    }

	//Header combo
	public void UpdateLabels(string name, string combo)
	{
		comboName.text = name;
		comboScore.text = combo;
	}

	public void ResetPosition()
	{
		comboName.transform.localPosition = Vector3.zero;
		comboScore.transform.localPosition = Vector3.zero;
		circleCombo.transform.localPosition = Vector3.zero;
		gameObject.SetActive (false);
	}

}
