/*
 * Drives one trash piece. RegenerateItem reuses the object with a new config from TrashItemManager
 * and resets its sprite, drag and state, and OnClickEvent handles taps. Tapping a toxic item turns
 * it into a coin that flies to the HUD coin icon; when it lands it pays through the AddCoins
 * message and goes back to CacheManager. Tapping a heap spills two or three pooled items into the
 * nearest empty slots and returns the heap to the cache. Taps on other types do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Данный класс ресайклербилдинга является актером 
/// перед входом в класс ссылаемся на его порядок setexecuterOrder, или пропертис вверху
/// </summary>

public class TrashItem : BaseItem {

	public UISprite spriteObject;

    private TrashItemConfig _configurate;
    /// <summary>
    /// Setting the config also copies its type into typeOfTrash, so the two match whenever it is
    /// set this way.
    /// </summary>
    public TrashItemConfig configurate
    {
        get
        {
            return _configurate;
        }
        set
        {
            _configurate = value;
            typeOfTrash = _configurate.typeOfTrash;
        }
    }

    /// <summary>
    /// Child widget depth saved before the coin flight and restored in DestroyThisObject.
    /// </summary>
    private int depth;

    public void RegenerateItem()
    {
        configurate = TrashItemManager.Instance.GetConfigTrashItem();

        typeOfTrash = configurate.typeOfTrash;

        spriteObject.spriteName = configurate.spriteName;


        spriteObject.depth = 3;
        // по умолчанию глубина 3  ecли глубину менять то  return depth; базовоый класс должен быть 4

        this.gameObject.GetComponent<DragDropItem>().ResetDrag();
        CurrentState = ItemState.Idle;

        // Only ordinary items get GameSettings-adjusted values, and the score is computed from the
        // newly adjusted coins rather than from the configured score.
        if (typeOfTrash != TrashType.Toxic && typeOfTrash != TrashType.Heap)
        {
            configurate.coins = GameSettings.Instance.GetItemCoins(configurate.coins);
            configurate.score = GameSettings.Instance.GetItemScore(configurate.coins);
        }
    }
    private float timeForCoinFly = 0.3f;

    public void OnClickEvent()
    {
        if (configurate.typeOfTrash == TrashType.Toxic)
        {
            // The effect sits on the item's parent at its position and, when both components
            // exist, draws one render queue above the item's sprite.
            var toxicFx = NGUITools.AddChild(transform.parent.gameObject, GameController.Instance.FX_Toxic);
            if (transform.GetComponentInChildren<UISprite>() != null)
            {
                if (toxicFx.GetComponent<SetRenderQueue>() != null && transform.GetComponentInChildren<UISprite>() != null)
                {
                    toxicFx.GetComponent<SetRenderQueue>().renderQueue = transform.GetComponentInChildren<UISprite>().drawCall.renderQueue + 1;
                }
            }

            toxicFx.transform.localPosition = Vector3.zero;

            spriteObject.spriteName = "iconCoin";
            GetComponent<DragDropItem>().enabled = false;
            // The item moves under the HUD coin icon, tweens in world space to its position and
            // shrinks to 0.2; its first child's depth is raised to 10 for the flight after the old
            // depth is saved.
            transform.parent = GameController.Instance.spriteCoins;
            EventDelegate.Add(TweenPosition.Begin(gameObject, timeForCoinFly, GameController.Instance.spriteCoins.position, true).onFinished, DestroyThisObject, true);
            depth = gameObject.GetComponent<UIWidget>().depth;
            transform.GetChild(0).GetComponent<UIWidget>().depth = 10;
            TweenScale.Begin(gameObject, timeForCoinFly, new Vector3(0.2f, 0.2f, 0.2f));

            GameController.Instance.TapOnToxicItem();
            GameSoundManager.Instance.PlaySound("Toxic_tap");
        }

        if (configurate.typeOfTrash == TrashType.Heap)
        {
            var heapFx = NGUITools.AddChild(transform.parent.gameObject, GameController.Instance.FX_heap);
            heapFx.GetComponent<SetRenderQueue>().renderQueue = transform.GetComponentInChildren<UISprite>().drawCall.renderQueue + 1;
            heapFx.transform.localPosition = Vector3.zero;
            GetComponent<DragDropItem>().enabled = false;


            // The search widens from 0.2 to 0.45 to 0.7 until at least three empty slots are
            // found; each call replaces the previous list.
            FindEmptySloatsByRadius(0.2f);
            if (spawnList.size < 3)
            {
                FindEmptySloatsByRadius(0.45f);
                if (spawnList.size < 3)
                { 
                    FindEmptySloatsByRadius(0.7f);
                }
            }

            ChoseRandomSlots();

            CacheManager.Instance.AddItem(gameObject);

            GameController.Instance.TapOnHeapItem();
            GameSoundManager.Instance.PlaySound("Heap_tap");
        }
    }

    /// <summary>
    /// Runs when the coin flight ends. It pays through AddCoins, which GameController adds to the
    /// balance and the round's earnings, undoes the depth and scale changes so the pooled object
    /// can be reused, and hands it back to CacheManager.
    /// </summary>
    private void DestroyThisObject()
    {
        GameSoundManager.Instance.PlaySound("Add_Coins");
        Messenger.Broadcast("AddCoins", GameSettings.Instance.toxicCoinsPrice);
        transform.GetChild(0).GetComponent<UIWidget>().depth = depth;
        gameObject.GetComponent<TweenScale>().enabled = false;
        gameObject.transform.localScale = Vector3.one;

        CacheManager.Instance.AddItem(gameObject);
    }

    private BetterList<Transform> spawnList = new BetterList<Transform>();

   
    /// <summary>
    /// Of up to 100 colliders overlapping the circle, keeps those on objects that have a
    /// SlotController and no children, meaning empty slots.
    /// </summary>
    private void FindEmptySloatsByRadius(float radius)
    {
        Collider2D[] overlapList = new Collider2D[100];

        int heapItemCount = Physics2D.OverlapCircleNonAlloc(new Vector2(transform.position.x, transform.position.y), radius, overlapList); // открыт ворох мусора.

        spawnList.Clear();

        for (int i = 0; i < heapItemCount; i++)
        {
            if (overlapList[i].GetComponent<SlotController>() != null)
            {
                if (overlapList[i].transform.childCount == 0)
                {
                    spawnList.Add(overlapList[i].gameObject.transform);
                }
            }

        }
    }

    private void ChoseRandomSlots()
    {
        // The bound is drawn again on each check, so two spawns happen whenever slots allow and a
        // third with even odds; the loop stops early when no empty slot is left.
        for (int i = 0; i < UnityEngine.Random.Range(2, 4); i++)
        {
            if (spawnList.size == 0)
            {
                break;
            }

            Transform spawnTrash = ReturnNearElement();

            // NextItem is called with isMakeHeap off, and the pending value is put back
            // afterwards.
            bool itemHeapMake = TrashItemManager.Instance.isMakeHeap;
            TrashItemManager.Instance.isMakeHeap = false;
            Transform itemTrash = CacheManager.Instance.NextItem();
            TrashItemManager.Instance.isMakeHeap = itemHeapMake;

            // Each spilled item starts at the heap's position and slides to its slot's origin in
            // 0.1 s; the slot is then removed so it isn't filled twice.
            itemTrash.parent = spawnTrash;
            itemTrash.position = transform.position;
            TweenPosition.Begin(itemTrash.gameObject, 0.1f, Vector3.zero);
            itemTrash.localScale = Vector3.one;

            spawnList.Remove(spawnTrash);
        }
    }

    /// <summary>
    /// Returns the slot nearest this item, keeping the earlier one on a tie; the list must not be
    /// empty.
    /// </summary>
    private Transform ReturnNearElement()
    {
        int index = 0;

        float nearDist = Vector3.Distance(transform.position, spawnList[index].position);

        for (int i = 1; i < spawnList.size; i++)
        {
            if (Vector3.Distance(transform.position, spawnList[i].position) < nearDist)
            {
                nearDist = Vector3.Distance(transform.position, spawnList[i].position);
                index = i;
            }
        }

        return spawnList[index];
    }
}
