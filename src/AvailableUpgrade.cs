/*
 * Shows how many shop products the player can currently afford and has not bought, as a number
 * badge, and optionally animates the button while that count is above zero. UpdateLabel is the
 * hub: it runs on start, on re-enable, after a purchase and on balance changes, and it calls
 * CountAvailableUpgrades, ShowUpgradePopup and the tween helpers. A game counter saved under
 * "CountGame" in player prefs persists across sessions. When that counter reaches the next
 * threshold built from GameSettings' updatePopUpShowTable, an upgrade popup is opened.
 */
using UnityEngine;

public class AvailableUpgrade : MonoBehaviour {

	public UILabel possibleItem;
	public GameObject upgradePopup;
	/// <summary>
	/// When true, a nonzero count starts a random tween on this button and a zero count stops it.
	/// </summary>
	public bool onAnimation;

	/// <summary>
	/// Unity calls OnEnable before Start, so the first enable skips UpdateLabel and Start performs
	/// it; every later enable refreshes directly.
	/// </summary>
	private bool isFirst;

	private TweenScale ts;
	private TweenPosition tp;
	private TweenRotation tr;

	private enum TypeAnimation 
	{
		Pulsing,
		Rotation,
		Move
	}

	void Start () {

		UpdateLabel ();
		isFirst = true;
	}

	void OnEnable () 
	{
		if (isFirst) 
		{
			UpdateLabel ();
		}

		Messenger.AddListener ("PurchaseComplete", UpdateLabel);
		Messenger.AddListener<int,bool> ("OnBalance", UpdateLabel);
	}

	void OnDisable () 
	{
		Messenger.RemoveListener ("PurchaseComplete", UpdateLabel);
		Messenger.RemoveListener<int,bool> ("OnBalance", UpdateLabel);

		if (onAnimation) 
		{
			DisableBetterAquisition ();
		}
	}

	private void UpdateLabel (int balance, bool other) 
	{
		UpdateLabel ();
	}

	private void UpdateLabel ()
	{
		int count = CountAvailableUpgrades();

		if (upgradePopup != null) 
		{
			ShowUpgradePopup(count);
		}
		
		if (count == 0)
		{
			possibleItem.gameObject.SetActive(false);

			SaveCountGame(0);

			if(onAnimation)
			{
				DisableBetterAquisition();
			}
		}
		else
		{ 
			if(!possibleItem.gameObject.activeSelf)
			{
				possibleItem.gameObject.SetActive(true);
			}

			possibleItem.text = count.ToString();

			if(onAnimation)
			{
				// Random.Range with int arguments excludes the upper bound, so this picks one of
				// the three enum values.
				BetterAquisition((TypeAnimation) Random.Range(0, System.Enum.GetNames(typeof(TypeAnimation)).Length));
			}
		}
	}

	/// <summary>
	/// Counts products with qty 0 whose internalPrice is at most the balance, counting each
	/// type/subType pair once. shopElements is a struct list, so the duplicate check compares the
	/// two strings by value.
	/// </summary>
	private int CountAvailableUpgrades()
	{
		int bal = PlayerInfo.Instance.Balance;
		BetterList<ShopElement> shopElements = new BetterList<ShopElement> ();

		Product[] products = ShopManager.Instance.GetInternalProducts ();
		BetterList<Product> additionalProducts = new BetterList<Product> ();

		for (int k=0; k<products.Length; k++) 
		{
			if(products[k].qty == 0 && !shopElements.Contains(new ShopElement(products[k].type, products[k].subType)))
			{
				if(products[k].internalPrice <= bal)
				{
					additionalProducts.Add(products[k]);
					shopElements.Add(new ShopElement(products[k].type, products[k].subType));
				}
			}
		}

		if (additionalProducts != null)
			return additionalProducts.size;

		return 0;
	}

	/// <summary>
	/// Sums the table's repeat values until the total reaches countGame; after the first two
	/// entries the last entry repeats. With repeats 3, 5, 10, the thresholds are 3, 8, 18, 28…, so
	/// countGame 4 returns 8.
	/// </summary>
	private int CurrentValue(int countGame) 
	{
		System.Collections.Generic.List<UpdatePopUpShowTable> list = GameSettings.Instance.updatePopUpShowTable;
		
		int currentValue = list [0].repeat;
		int i = Mathf.Min (1, list.Count - 1);

		while (countGame > currentValue) 
		{
			currentValue = currentValue + list [i].repeat;

			i++;

			if(i >= list.Count-1)
			{
				i = list.Count-1;
			}
		}

		return currentValue;
	}

	/// <summary>
	/// The stored counter is read and reset to 0 first, then rewritten as count+1 only when
	/// upgrades exist. A missing key (-1) counts as 0, and any update with nothing affordable
	/// clears the streak.
	/// </summary>
	private void ShowUpgradePopup(int posUpgrade)
	{
		isFirst = true;
		int countGame = 0;

		if (PlayerPrefsExt.GetInt ("CountGame", -1) != -1) 
		{
			countGame = PlayerPrefsExt.GetInt ("CountGame");

			SaveCountGame(0);
		} 
			
		if (posUpgrade > 0)
		{
			countGame ++;

			SaveCountGame(countGame);

			// The popup opens only when the counter lands exactly on a threshold.
			if(countGame == CurrentValue(countGame))
			{
				InstantiatePopup(posUpgrade);
			}
		} 
		else
		{
			SaveCountGame(0);
		}
	}

	private void InstantiatePopup(int posibleUpgrade)
	{
		// The popup is added under the UI root rather than under this button, then pushed on the
		// popup stack.
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), upgradePopup));
		UpgradePopup popup = PopupStack.CurrentPopup.GetComponent<UpgradePopup>();

		if (popup != null) {
			popup.ShowUpgrade(transform, posibleUpgrade, possibleItem.transform, this);
		}
	}

	public void OnClickEvent()
	{
		EventDelegate.Execute(transform.GetComponent<UIButton>().onClick);
	}

	public void SaveCountGame(int count)
	{
		PlayerPrefsExt.SetInt ("CountGame", count);
		PlayerPrefsExt.Save ();
	}

	private void BetterAquisition(TypeAnimation typeAnimation)
	{
		// If any tween is already running, it is left alone, so repeated updates do not restart or
		// stack animations.
		if ((ts != null && ts.enabled) || (tp != null && tp.enabled) || (tr != null && tr.enabled))
			return;

		switch (typeAnimation) 
		{
		case TypeAnimation.Pulsing:
			PulsingButton();
			break;
			
		case TypeAnimation.Move:
			MoveButton();
			break;
			
		case TypeAnimation.Rotation:
			RotationButton();
			break;
		}
	}

	private void PulsingButton()
	{
		if (ts == null) {
			ts = gameObject.AddComponent<TweenScale>();
		}

		if (!ts.enabled) {
			ts.enabled = true;
		}

		ts.duration = 0.3f;
		ts.to = new Vector3 (1.1f, 1.1f, 1.1f);
		ts.style = UITweener.Style.PingPong;
		ts.ignoreTimeScale = true;

	}

	private void MoveButton()
	{
		if (tp == null) {
			tp = gameObject.AddComponent<TweenPosition>();
		}

		if (!tp.enabled) {
			tp.enabled = true;
		}


		tp.duration = 0.3f;
		tp.worldSpace = false;
		// The button bobs between local y 0 and 30 at its current x; DisableBetterAquisition puts
		// y back to 0.
		tp.from = new Vector3 (transform.localPosition.x, 0);
		tp.to = new Vector3 (transform.localPosition.x, 30);
		tp.style = UITweener.Style.PingPong;
		tp.ignoreTimeScale = true;
	}

	private void RotationButton()
	{
		if (tr == null) {
			tr = gameObject.AddComponent<TweenRotation>();
		}

		if (!tr.enabled) {
			tr.enabled = true;
		}

		tr.duration = 0.1f;
		tr.from = new Vector3 (0, 0, -3);
		tr.to = new Vector3 (0, 0, 3);
		tr.style = UITweener.Style.PingPong;
		tr.ignoreTimeScale = true;
	}

	/// <summary>
	/// Besides stopping the tweens, this resets rotation, y and scale, because a disabled tween
	/// leaves the transform wherever it stopped.
	/// </summary>
	private void DisableBetterAquisition()
	{
		if (ts != null && ts.enabled) {
			ts.enabled = false;
		}

		if (tp != null && tp.enabled) {
			tp.enabled = false;
		}

		if (tr != null && tr.enabled) {
			tr.enabled = false;
		}

		transform.rotation = Quaternion.Euler (0, 0, 0);
		transform.localPosition = new Vector3 (transform.localPosition.x, 0);
		transform.localScale = Vector3.one;
	}
}

/// <summary>
/// Key used to count each type/subType product pair once.
/// </summary>
public struct ShopElement
{
	public string type;
	public string subType;
	
	public ShopElement(string t, string st)
	{
		type = t;
		subType = st;	
	}
}
