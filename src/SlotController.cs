/*
 * Handles a downward swipe released on a grid slot. It gathers the items in slots below it, sends
 * the closest one sliding down toward the bin, and Update then hangs the following same-type items
 * on that mover as it passes them, so they travel as one stack. When nothing lies below, the
 * highest item under y 0.8 is sent instead. The lists and flags are shared between the release
 * handler and Update and are cleared on each release and when the slot is disabled.
 */
using UnityEngine;
using System;

/// <summary>
/// Класс описывает поведение ресаайклербилдинга на поле боя. 
/// В частности: отслеживает положение свайпов,
/// нижний слот и верхний слот.
/// Отправляет снизу вверх обьекты на финиш если есть место.
/// </summary>

public class SlotController : MonoBehaviour {

    private BoxCollider2D thisCollder;
    /// <summary>
    /// Set once the follow-on list is built; Update stacks items only while it is true.
    /// </summary>
    private bool isGoBin;
    private TrashItem firstItem;
    /// <summary>
    /// Next position in trashItemsNew that Update waits for the mover to reach.
    /// </summary>
    private int indexSlideItems = 0;

    /// <summary>
    /// Items in slots below this one, the candidates for the first mover.
    /// </summary>
    private BetterList<TrashItem> trashItems = new BetterList<TrashItem>();
    /// <summary>
    /// Items below the mover that share its type, in top-down order.
    /// </summary>
    private BetterList<TrashItem> trashItemsNew = new BetterList<TrashItem>();
    private BetterList<Transform> selectAllslot = new BetterList<Transform>();

    /// <summary>
    /// The swipe must drift less than boardX sideways and reach a total delta.y below upBoardY;
    /// slots at or below world y downBoard take no part.
    /// </summary>
    private float timeMoveInTrshBin = 0.3f;
    private float downBoard = -0.8f;
    private float boardX = 100;
    private float upBoardY = -60;

    //==============================METHODS=================================
    void Start()
    {
        thisCollder = this.gameObject.GetComponent<BoxCollider2D>();
    }

    void OnDisable()
    {
        ResetValues();
    }

    void ResetValues() 
    {
        isGoBin = false;
        firstItem = null;
        indexSlideItems = 0;
        trashItems.Clear();
        trashItemsNew.Clear();
        selectAllslot.Clear();
    }

    /// <summary>
    /// Clears the previous swipe's state, then starts a grab only for a mostly vertical downward
    /// swipe, e.g. delta (30, -80) qualifies while (150, -80) or (30, -40) does not, and only when
    /// this slot sits above downBoard.
    /// </summary>
    public void OnRealeaseSlideDownEvent() //событие сработает при перетаскивании мусора в конечную корзину
    {
        ResetValues();
        
        Vector2 delta = UICamera.GetTouch(UICamera.currentTouchID).totalDelta;

        if (Math.Abs(delta.x) < boardX)
        {
            if (this.transform.position.y > downBoard)//нижний слот не может отправлять до конечной корзины
            {
                if (delta.y < upBoardY)
                {
                    OnSlideGrabEvent();
                }
            }
        }
    }

    private void OnSlideGrabEvent() //ищем и суммируем обьекты по вертикали
    {
        var root = transform.parent.parent;
        SlotController[] slotControllers = root.GetComponentsInChildren<SlotController>();
        // Top down by height, whichever part lies above, so the run below this slot is walked in order.
        Array.Sort(slotControllers, (x, y) => x.transform.position.y < y.transform.position.y ? 1 : -1);

        // Every slot strictly below this one and above downBoard is recorded, and its first
        // child's TrashItem, if there is one, becomes a candidate; this slot's own item is not
        // included.
        for (int i = 0; i < slotControllers.Length; i++)
        {
            if (slotControllers[i].transform.position.y < this.transform.position.y)
            {
                if (slotControllers[i].transform.position.y > downBoard)
                {
                    selectAllslot.Add(slotControllers[i].transform);
                    if (slotControllers[i].transform.childCount > 0)
                    {
                        TrashItem trashItem = slotControllers[i].transform.GetChild(0).GetComponent<TrashItem>();

                        if (trashItem != null)
                        {
                            trashItems.Add(trashItem);
                        }
                        
                    }
                }
            }
        }

        if (trashItems.size == 0)//если больше нечего брать то проверяем верхний слот на наличие тащим его в минусовую корзину
        {
            LastElementGoToTrashBin();
        }
        else
        {
            FindFirstElemet();
        }
    }

    /// <summary>
    /// Walks the recorded slots top-down and collects the items below firstItem that share its
    /// type, skipping empty slots and stopping at the first item of another type, e.g. Paper below
    /// a Paper mover, then an empty slot, then Glass, then Paper collects only the first Paper.
    /// isGoBin is set on every exit.
    /// </summary>
    private void FindAllGoDownItems(TrashItem firstItem)
    {
        for (int i = 0; i < selectAllslot.size; i++)
        {
            if (selectAllslot[i].transform.position.y < firstItem.transform.position.y)
            {
                if (selectAllslot[i].transform.position.y > downBoard)
                {
                    if (selectAllslot[i].transform.childCount > 0)
                    {
                        TrashItem trashItem = selectAllslot[i].transform.GetChild(0).GetComponent<TrashItem>();

                        if (trashItem != null)
                        {
                            if (trashItem.configurate.typeOfTrash == firstItem.configurate.typeOfTrash)
                            {
                                trashItemsNew.Add(trashItem);
                            }
                            else
                            {
                                isGoBin = true;

                                return;
                            }
                        }
                        
                    }
                }
            }
        }

        isGoBin = true;
    }

    private void FindFirstElemet() //ищем самый нижний обьект в отсортированном списке
    {
        firstItem = ReturnFirstElement();
        FindAllGoDownItems(firstItem);

        MoveTrashItemToBin(firstItem.gameObject);
    }

    /// <summary>
    /// Picks the candidate with the smallest height gap below this slot and removes it from
    /// trashItems; it needs at least one candidate, which OnSlideGrabEvent checks first.
    /// </summary>
    private TrashItem ReturnFirstElement()
    {
        int index = 0;
        float minDistance = (this.transform.position.y - trashItems[index].transform.position.y);

        for (int i = 1; i < trashItems.size; i++)
        {
            float dist = (this.transform.position.y - trashItems[i].transform.position.y);

            if (dist < minDistance)
            {
                minDistance = dist;
                index = i;
            }
        }

        TrashItem trashObject = trashItems[index];

        trashItems.RemoveAt(index);

        return trashObject;
    }

    /// <summary>
    /// Among slots that hold an item and sit below y 0.8, keeps the highest, with ties going to the
    /// later slot; nothing moves if no slot holds an item.
    /// </summary>
    private void LastElementGoToTrashBin()
    {
        SlotController[] slotControllers = transform.parent.parent.GetComponentsInChildren<SlotController>();
        TrashItem lastObject = null;

        for (int i = 0; i < slotControllers.Length; i++)
        {
            if (slotControllers[i].GetComponentInChildren<TrashItem>() != null)
            {
                if (slotControllers[i].transform.position.y < 0.8f)
                {
                    if (lastObject == null || lastObject.transform.position.y <= slotControllers[i].transform.position.y)
                    {
                        lastObject = slotControllers[i].GetComponentInChildren<TrashItem>();
                    }
                }
            }
        }

        if (lastObject != null)
        {
            MoveTrashItemToBin(lastObject.gameObject);
        }
    }

    /// <summary>
    /// Lifts the item two levels up out of its slot, marks it Slide and tweens it in world space to
    /// y -1.2 at the same x; the tween runs on scaled time, so it stops when the game freezes.
    /// </summary>
    private void MoveTrashItemToBin(GameObject trash) //перенесли лейр по горчарке и запустили корутину которая добавляет в финишную корзину
    {
        trash.transform.parent = transform.parent.parent;

        trash.GetComponent<TrashItem>().CurrentState = ItemState.Slide;

        var tween = TweenPosition.Begin(trash, timeMoveInTrshBin, new Vector3(trash.transform.position.x, -1.2f), true);
        tween.ignoreTimeScale = false;
        EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(EnableCollider), true);
    }

    private void EnableCollider()
    {
    }
    //===========================================================================
    void Update()
    {
        // Touch is enabled only while the slot's y lies between -1 and 0.9.
        if (this.gameObject.transform.position.y < -1 || this.gameObject.transform.position.y > 0.9f)
        {
            thisCollder.enabled = false;
        }
        else
        {
            if (!thisCollder.enabled)
            {
                thisCollder.enabled = true;
            }
        }


        // Stacking step: once the mover has dropped to or below the next collected item, that item
        // is parented to it at its origin with its collider off, and the index advances, so at
        // most one item joins per frame.
        if (isGoBin && firstItem != null && indexSlideItems < trashItemsNew.size)
        {
            if (firstItem.transform.position.y <= trashItemsNew[indexSlideItems].transform.position.y)
            {
                if (firstItem != trashItemsNew[indexSlideItems])
                {
                    trashItemsNew[indexSlideItems].transform.parent = firstItem.transform;
                    trashItemsNew[indexSlideItems].transform.localPosition = Vector3.zero;
                    trashItemsNew[indexSlideItems].GetComponent<BoxCollider2D>().enabled = false;
                }

                indexSlideItems++;
            }
        }
    }
}
