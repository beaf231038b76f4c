/*
 * Highlights an available upgrade. After the popup's scale-in tween ends, it puts a copy of the
 * target button on top of the popup with a bouncing hand beside it, and a tap on the copy runs the
 * real upgrade's OnClickEvent before closing. The original button is shrunk to 0.9 with its
 * press-scaling off while the popup is open; ClosePopup and OnDisable both restore it.
 */
using UnityEngine;

public class UpgradePopup : Popup
{
    public Transform heand;
    private Transform target;
    private GameObject cloneObject;
    AvailableUpgrade curentUpgrade;
    private Vector3 positionPosibleItem;

    public void ShowUpgrade(Transform tarPosition, int posible, Transform positionHeand, AvailableUpgrade aveilableUpgrade)
    {        
        positionPosibleItem = positionHeand.transform.position;
        curentUpgrade = aveilableUpgrade;
        TweenScale tween = gameObject.GetComponent<TweenScale>();
        if (tween != null)
        {
            // One-shot callback; without a TweenScale, no copy or hand appears.
            EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(ShowClone), true);
        }
        target = tarPosition;
    }

    /// <summary>
    /// Example: depths 3 and 5 with increment 4 become 7 and 9.
    /// </summary>
    private void ChangeDepth(UIWidget[] masWidget, int incrementDepth)
    {
        for (int i = 0; i < masWidget.Length; i++)
        {
            masWidget[i].depth += incrementDepth;
        }
    }

    private void ShowClone()
    {
        if (target != null)
        {
            // The hand ping-pongs from positionHeand's position to a point 0.1 left and 0.1 up.
            TweenPositionForHeand(positionPosibleItem, true, new Vector3(positionPosibleItem.x - 0.1f, positionPosibleItem.y + 0.1f, 0.0f));
            cloneObject = NGUITools.AddChild(gameObject, target.gameObject);
            // The copy's own AvailableUpgrade is disabled; clicks reach the original's upgrade
            // only through ClickOnButton.
            cloneObject.GetComponent<AvailableUpgrade>().enabled = false;
			cloneObject.transform.position = target.position;
			cloneObject.transform.GetComponent<UIButtonScale> ().tweenTarget = cloneObject.transform;
            // Raising every widget of the copy by 4 draws it above the popup.
            ChangeDepth(cloneObject.GetComponentsInChildren<UIWidget>(), 4);
            cloneObject.GetComponent<UIButton>().onClick.Clear();
            cloneObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(new EventDelegate.Callback(ClickOnButton)));
            target.transform.GetComponent<UIButtonScale>().enabled = false;
			target.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
        }
    }

    private void ClickOnButton()
    {
        curentUpgrade.OnClickEvent();
        ClosePopup();
    }

    private void TweenPositionForHeand(Vector3 position, bool isTweenOn, Vector3 newPosition)
    {
        heand.position = position;
        if (isTweenOn)
        {
            TweenPosition tw = TweenPosition.Begin(heand.gameObject, 0.5f, newPosition, true);
            tw.ignoreTimeScale = true;
            tw.style = UITweener.Style.PingPong;
        }
    }

    public void ClosePopup()
    {
        target.transform.GetComponent<UIButtonScale>().enabled = true;
        target.localScale = Vector3.one;
        PopupStack.Instance.ClosePopup();
    }

    private void OnDisable()
    {
        // Repeats ClosePopup's restore, so the original button also recovers when the popup is
        // disabled without ClosePopup.
        target.transform.GetComponent<UIButtonScale>().enabled = true;
        target.localScale = Vector3.one;
    }
}
