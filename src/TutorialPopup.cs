/*
 * Runs the in-game tutorials. Once the popup's scale-in tween finishes, it places a copy of the
 * target bin or trash item on top of the popup, animates a pointing hand over it, and rewires the
 * copy's click and drag handlers to one of the tutorial callbacks. Those callbacks close the popup
 * through PopupStack, resume the game with 0.5 and return the original target to normal input.
 * target, targetParent, cloneTarget and currentTutorial are shared by every step, so ShowTutorial
 * must be called before the tween ends. While enabled, the "UnderGameOver" message also closes the
 * popup.
 */
using UnityEngine;

public class TutorialPopup : Popup
{
    public Transform heand;

    public UISprite binFront;
    public UISprite binCover;

    public UILabel crocked;
    public UILabel typeItem;
    public UISprite iconTypeItem;
    public UILabel scoreItem;
    public UILabel coinsItem;

    private Transform target;
    private TutorialPopups currentTutorial;
    private GameObject cloneTarget;
    private Transform targetParent;

    /// <summary>
    /// When false, no copy is made and no tutorial handlers are attached.
    /// </summary>
    public bool isClone = true;
    private void OnEnable()
    {
		Messenger.AddListener("UnderGameOver", ClosePopupWithResume);
	}

    private void OnDisable()
    {
		Messenger.RemoveListener("UnderGameOver", ClosePopupWithResume);
    }

    public void ShowTutorial(Transform tarPosition, TutorialPopups popups)
    {
        currentTutorial = popups;
        TweenScale tween = gameObject.GetComponent<TweenScale>();
        if (tween != null)
        {
            // Registered as a one-shot callback; without a TweenScale on the popup, ChangePosition
            // never runs.
            EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(ChangePosition), true);
        }
        target = tarPosition;
    }

    private void ChangePosition()
    {
        if (target != null && isClone)
        {
            // The copy is a child of the popup at the target's world position, and raising its
            // depth by 2 draws it above the popup's widgets.
            cloneTarget = NGUITools.AddChild(gameObject, target.gameObject);
            cloneTarget.transform.position = target.position;
            cloneTarget.GetComponent<UIWidget>().depth += 2;
            cloneTarget.GetComponent<DragDropItem>().enabled = true;
            if (currentTutorial == TutorialPopups.BinFull)
            {
                Bin bin = cloneTarget.GetComponent<Bin>();
                if (bin != null)
                {
                    BinTutorial(bin);
                }
              
            }
            else if (currentTutorial == TutorialPopups.LearnToPlay)
            {
                TrashItem tr = cloneTarget.GetComponent<TrashItem>();
                if (tr != null)
                {
                    LearnToPlayTutorial(tr);
                }
            } 
            else if (currentTutorial == TutorialPopups.ToxicItem)
            {
                TrashItem tr = cloneTarget.GetComponent<TrashItem>();
                if (tr != null)
                {
                    ToxicTutorial(tr);
                }
            }
            else if (currentTutorial == TutorialPopups.HeapItem)
            {
                TrashItem tr = cloneTarget.GetComponent<TrashItem>();
                if (tr != null)
                {
                    HeapTutorial(tr);
                }
            }
            else if (currentTutorial == TutorialPopups.SlideGrab)
            {
                TrashItem tr = cloneTarget.GetComponent<TrashItem>();
                if (tr != null)
                {
                    SlideGrabTutorial(tr);
                }
            }
        }
    }

    private void BinTutorial(Bin binItem)
    {
        // Clears the GameSettings flag as soon as the bin tutorial starts.
        GameSettings.Instance.IsPlayBinTutorial = false;
        if (!heand.gameObject.activeSelf) { heand.gameObject.SetActive(true); }
        // The hand bounces 0.1 units above the real bin.
        TweenPositionForHeand(target, true, new Vector3(target.position.x, target.position.y + 0.1f, 0.0f));
        binCover.spriteName = binItem.coverSprite.spriteName;
        binFront.spriteName = "Bin" + binItem.trashType.ToString() + "_1_Back";
        // The copy shows the real bin's current fill text.
        binItem.labelCapacity.text = target.GetComponent<Bin>().labelCapacity.text;		
		binItem.PulseTrashBin ( true, true );
		binItem.trace.SetActive ( false );
		binItem.traceLigth.SetActive ( false );
        // Tapping the copy now only runs TapToBin, and with dragging off the copy cannot be moved.
        binItem.gameObject.GetComponent<UIEventTrigger>().onClick.Clear();
        binItem.gameObject.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(TapToBin)));
        binItem.GetComponent<DragDropItem>().enabled = false;     
        binItem.GetComponent<Bin>().CurrentState = ItemState.Idle;
        target.GetComponent<Bin>().CurrentState = ItemState.Idle;
    }

    private void TapToBin()
    {
        ClosePopup();
        // Cleaning runs on the real bin, not on the copy.
        target.GetComponent<Bin>().OnBinCleanEvent();
    }

    private void LearnToPlayTutorial(TrashItem trashItem)
    {
        if (!heand.gameObject.activeSelf) { heand.gameObject.SetActive(true); }
        TweenPositionForHeand(target, true, new Vector3(target.position.x, target.position.y - 0.1f, 0.0f));
        // The copy takes the original's configurate so it acts as the same item once played.
        cloneTarget.GetComponent<TrashItem>().configurate = target.GetComponent<TrashItem>().configurate;
		targetParent = target.parent;
		// The original is moved under the popup, and targetParent records where TapToTrashItem,
		// ClosePopup or ClosePopupWithResume put it back.
		target.parent = transform;
		cloneTarget.GetComponent<TrashItem>().CurrentState = ItemState.Idle;
		// These handlers are added alongside the copy's existing ones: dragging leads to
		// DragTrasItemStart, tapping to TapToTrashItem.
		trashItem.gameObject.GetComponent<DragDropItem>().onDragStart.Add(new EventDelegate(new EventDelegate.Callback(DragTrasItemStart)));
        trashItem.gameObject.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(TapToTrashItem)));
    }

    private void TapToTrashItem()
    {
        // Puts the original back and gives it its own click handler and dragging again.
        target.parent = targetParent;
        target.GetComponent<TrashItem>().CurrentState = ItemState.Idle;
        target.GetComponent<DragDropItem>().enabled = true;
        target.GetComponent<UIEventTrigger>().onClick.Clear();
        target.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(target.GetComponent<TrashItem>().OnClickEvent)));
        PopupStack.Instance.ClosePopup();
        GameController.Instance.ResumeGame(0.5f);
    }

    /// <summary>
    /// Runs when the player starts dragging the copy, which then stays in play in place of the
    /// original.
    /// </summary>
    private void DragTrasItemStart()
    {
		// Clearing the drag-start list keeps this from running again on later drags.
		cloneTarget.GetComponent<DragDropItem>().onDragStart.Clear();
		// A drop will place the copy under the original's former parent.
		cloneTarget.GetComponent<DragDropItem>().Parent = targetParent;
		// A toxic or heap tutorial switched the copy's item off while it was only a prop.
		cloneTarget.GetComponent<TrashItem>().enabled = true;
        cloneTarget.GetComponent<UIEventTrigger>().onClick.Clear();
        cloneTarget.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(cloneTarget.GetComponent<TrashItem>().OnClickEvent)));         
        // The original loses the tutorial handlers and keeps only its own click handler.
        target.GetComponent<UIEventTrigger>().onClick.Clear();
		target.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(target.GetComponent<TrashItem>().OnClickEvent)));
        
        // The original is then handed to CacheManager.AddItem.
        CacheManager.Instance.AddItem(target.gameObject);
		// Normal speed is restored here as well as through ResumeGame.
		Time.timeScale = 1f;
        PopupStack.Instance.ClosePopup ();
        GameController.Instance.ResumeGame(0.5f);
    }

    private void ToxicTutorial(TrashItem toxicItem)
    {
        if (!heand.gameObject.activeSelf) { heand.gameObject.SetActive(true); }
        TweenPositionForHeand(target, true, new Vector3(target.position.x, target.position.y - 0.1f, 0.0f));
        cloneTarget.GetComponent<TrashItem>().configurate = target.GetComponent<TrashItem>().configurate;
        // Unlike learn-to-play, the original stays where it is; targetParent only records its
        // parent.
        targetParent = target.parent;
        cloneTarget.GetComponent<TrashItem>().CurrentState = ItemState.Idle;
        toxicItem.gameObject.GetComponent<UIEventTrigger>().onClick.Clear();
        // Tapping the copy runs TapToToxicHeap, and dragging it runs DragTrasItemStart.
        toxicItem.gameObject.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(TapToToxicHeap)));
        toxicItem.gameObject.GetComponent<DragDropItem>().onDragStart.Add(new EventDelegate(new EventDelegate.Callback(DragTrasItemStart)));
        toxicItem.enabled = false;
    }

    /// <summary>
    /// Same flow as ToxicTutorial, for a heap item.
    /// </summary>
    private void HeapTutorial(TrashItem heapItem)
    {
        if (!heand.gameObject.activeSelf) {heand.gameObject.SetActive(true); }
        TweenPositionForHeand(target, true, new Vector3(target.position.x, target.position.y - 0.1f, 0.0f));
        cloneTarget.GetComponent<TrashItem>().configurate = target.GetComponent<TrashItem>().configurate;
        targetParent = target.parent;
        cloneTarget.GetComponent<TrashItem>().CurrentState = ItemState.Idle;
        heapItem.gameObject.GetComponent<UIEventTrigger>().onClick.Clear();
        heapItem.gameObject.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(TapToToxicHeap)));
        heapItem.gameObject.GetComponent<DragDropItem>().onDragStart.Add(new EventDelegate(new EventDelegate.Callback(DragTrasItemStart)));
        heapItem.enabled = false;
    }

    private void SlideGrabTutorial(TrashItem slideGrab)
    {

    }
      
    private void TapToToxicHeap()
    {
        // ClosePopup has already added OnClickEvent to the original; the clear on the next lines
        // leaves exactly one instance of that handler.
        ClosePopup();
        target.GetComponent<TrashItem>().CurrentState = ItemState.Idle;
        target.GetComponent<DragDropItem>().enabled = true;
        target.GetComponent<UIEventTrigger>().onClick.Clear();
        target.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(target.GetComponent<TrashItem>().OnClickEvent))); 
        // The tap is then passed on to the original as if it had been tapped directly.
        target.GetComponent<TrashItem>().OnClickEvent();
        if (cloneTarget != null)
        {
            // On this path the copy is removed; only the drag path keeps it.
            Destroy(cloneTarget);
        }
    }

    private void TweenPositionForHeand(Transform position, bool isTweenOn, Vector3 newPosition )
    {
        // The hand jumps to the target, then ping-pongs over 0.5 seconds to newPosition and back;
        // ignoring time scale keeps it moving when Time.timeScale is 0.
        heand.position = position.position;
        if (isTweenOn)
        {
            TweenPosition tw = TweenPosition.Begin(heand.gameObject, 0.5f, newPosition, true);
            tw.ignoreTimeScale = true;
            tw.style = UITweener.Style.PingPong;
        }
    }

    public void ClosePopupWithResume()
    {
        // The learn-to-play item sits under the popup and would go with it.
        if (targetParent != null)
        {
            // Only the trash-item tutorials set targetParent, so after the bin tutorial the target
            // is left alone.
            target.parent = targetParent;
        }
        PopupStack.Instance.ClosePopup ();
        GameController.Instance.ResumeGame(0.5f);
    }

    public void ClosePopup()
    {
        // Only these tutorials detach the original's input or parent, so only they restore it; for
        // toxic and heap the parent assignment leaves it where it already is.
        if (currentTutorial == TutorialPopups.LearnToPlay || currentTutorial == TutorialPopups.ToxicItem || currentTutorial == TutorialPopups.HeapItem)
        {
            target.parent = targetParent;
            target.GetComponent<DragDropItem>().enabled = true;
            // This adds the handler without clearing, so a caller that needs a single handler
            // clears and re-adds afterwards, as TapToToxicHeap does.
            target.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(new EventDelegate.Callback(target.GetComponent<TrashItem>().OnClickEvent)));
            target.GetComponent<TrashItem>().CurrentState = ItemState.Idle;
        }
        PopupStack.Instance.ClosePopup();
        GameController.Instance.ResumeGame(0.5f);

    }     
}
