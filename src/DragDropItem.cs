using System;
using System.Collections.Generic;
using UnityEngine;

public class DragDropItem : UIDragDropItem {
	
	/*
	 * 	Префабы DragDropItem и Bins для генерации контейнер.
	 *  Для того чтобы Movable Items:
	 * 
	 * 1. Находились в начальной позиции после drag and drop
		2. Менялись местами с существующими в SlotRow Items при попытке положить туда
		3. При попытке положить в слот с Decomp Bin сами переходили в состояние Decomposition
		4. Выполнить интерфейс DragDropItem.
	 */
	
	public bool MoveOnlyX = false;
	#region Inspector variables
	public float						upLocalScale 					= 0.3f;
	#endregion
	#region Gameplay variables
	private Vector3 startLocalScale;
	private readonly float timeGoToNewPosition = 0.1f;
	private readonly float timeMoveInTrshBin = 0.3f;
	private readonly int depthIncrement = 6;
	public Transform _parent;
	private UIDragDropContainer lastEmptyRaycast;
	[System.NonSerialized]
	public List<EventDelegate> onDragStart = new List<EventDelegate>();

	private BetterList<Vector3> startPositions = new BetterList<Vector3>();
	public Transform Parent{ 
		get{ return _parent; } 
		set{ _parent = value; }
	}
	
	private BetterList<TrashItem > itemsInHeap = new BetterList<TrashItem >();
	private float timeOffSlide = 0;
	private float downBoard = -1;

	//для Heap
	private BetterList<TrashItem > itemsForHeap = new BetterList<TrashItem >();
	private float startDragX = 0;
	private float downPoinForSlide = -60;
	private List<RaycastHit2D> hits = new List<RaycastHit2D>();

	
	private Transform cancelTrasItem = null;

	//создаем свойство состояния DragDropItem
	private BaseItem mItem;
	public ItemState CurrentItemState{ get{ return mItem.CurrentState; } set{ mItem.CurrentState = value; } }
	private UIDragDropContainer lastRaycast = null; //последний контейнер, который был под тенью объекта перетаскиваемого
	#endregion
	
	private void Awake(){
		//оброра BaseItem
		if(gameObject.GetComponent<TrashItem>() != null)
			mItem = gameObject.GetComponent<TrashItem>();
		else if(gameObject.GetComponent<Bin>() != null)
			mItem = gameObject.GetComponent<Bin>();
		else
			Debug.LogWarning("Item state not found");
	}

	//для увеличения и уменьшения DragDropItem при перетаскивании его
	private bool depthIsUp = false; //чтобы менять depth вверх и вниз, если вниз, то значение true
	private int depthIn = 0; //тут значение области в, по которому мы переходим
	private struct TransformDepth{
		public Transform transformTarget;
		public UIWidget widgetTarget;
		
		public TransformDepth(Transform trans, UIWidget wid){
			transformTarget = trans;
			widgetTarget = wid;
		}
	}
	static private BetterList<TransformDepth> draggingItemList = new BetterList<TransformDepth>();
	private TransformDepth transformDepItem;
	
	private void OnEnable()
	{
		//При включении на всякий случай очищаем список для heap
		itemsInHeap.Release();
		
		// подписываемся на события конца игры контролллера удалить все и опустить все
		Messenger.AddListener("UnderGameOver", OnDraDropEndEvent);
		
		Messenger.AddListener("ReloadScene", CleaningTrashItem);		
	}
	
	private void OnDisable() {
		ResetValues ();
		
		// отписываемся от события конца игры контроллера удалить все и опустить все
		Messenger.RemoveListener("UnderGameOver", OnDraDropEndEvent);
		
		Messenger.RemoveListener("ReloadScene", CleaningTrashItem);
	}
	
	void CleaningTrashItem(){
		if (CurrentItemState == ItemState.CleanerEffect)
			CacheManager.Instance.AddItem(gameObject);
	}
	
	void  OnDraDropEndEvent(){
		if (!MoveOnlyX) {
				
			// удаляем слайсом все то, где не heap
			if(CurrentItemState == ItemState.Slide || CurrentItemState == ItemState.SlideHeap || CurrentItemState == ItemState.Parking || CurrentItemState == ItemState.CleanerEffect){
				TweenPosition twInMoveBeginStart = transform.GetComponent<TweenPosition>();
				if(twInMoveBeginStart != null) twInMoveBeginStart.enabled = false;
				CacheManager.Instance.AddItem(gameObject);
			}
			else if(CurrentItemState != ItemState.Idle){
				
				// Game over during a drag: the item is put back into its start slot with its touch
				// state cleared, so the next game can press it again.
				CurrentItemState = ItemState.Parking; //переходим в состояние после Drag and Drop
				
				ChangeDepth(false);
				ChangeLocalScale(false);
				
				//обнуляем все
				mTouchID = int.MinValue;	//сбрасываем TouchID
				mPressed = false;			//сбрасываем то, що нажато
				mDragging = false;			//сбрасываем то, что перетаскивается
				
				//ставим коллайдер на value true
				transform.GetComponent<BoxCollider2D>().enabled = true;
				
				ReturnStartingPosition();	
			}
		} else {
			if (CurrentItemState == ItemState.Drag) {
				CurrentItemState = ItemState.Parking; //переходим в состояние после Drag and Drop
				
				ChangeDepth(false);
				ChangeLocalScale(false);
				
				//обнуляем все
				mTouchID = int.MinValue;	//сбрасываем TouchID
				mPressed = false;			//сбрасываем то, що нажато
				mDragging = false;			//сбрасываем то, что перетаскивается
				
				//ставим коллайдер на value true
				transform.GetComponent<BoxCollider2D>().enabled = true;
				
				// Horizontal-only items snap home without a tween.
				ReturnStartingPosition(false);	
			}
		}
	}
	
	private void ResetValues(){
		startPositions.Release ();
		Parent = null;
		lastEmptyRaycast = null;
		lastRaycast = null;
		timeOffSlide = 0;
		startDragX = 0;
		itemsInHeap.Release ();
		itemsForHeap.Release ();
		cancelTrasItem = null;
		
		depthIsUp = false;
		depthIn = 0;
	}
	
	protected override void OnDragDropStart()
	{
		if (CurrentItemState == ItemState.Idle) {
				CurrentItemState = ItemState.Drag; //начало перетаскивания из <ItemState> ItemState.Idle <transition> Drag
				
			// Added code to handle click item when tutorial
			if(mItem is TrashItem){
			   if(GameSettings.Instance.IsPlayLearnToPlay || GameSettings.Instance.IsPlayHeapTutorial || GameSettings.Instance.IsPlayToxicTutorial) {
					if(NGUITools.FindInParents<ColumnController>(transform) != null) {
						NGUITools.FindInParents<ColumnController>(transform).NextTrashItemForTutorial(mItem as TrashItem);
					}
				}
			}
			
			base.OnDragDropStart();
			
			if (onDragStart != null) {
				EventDelegate.Execute (onDragStart);
				// Listeners are cleared after firing, so each subscription runs for a single drag
				// start.
				onDragStart.Clear ();
			}
				
			// Parent holds the drag's start slot. The first drag saves NGUI's mParent into it; a
			// later drag with Parent already set writes it back into mParent.
			if (Parent == null)
				Parent = mParent;
			else
				mParent = Parent;
				
			ChangeDepth(true);
				
			ChangeLocalScale(true);		
				
			FindUnderContainer ();
				
			//для Heap
			timeOffSlide = Time.realtimeSinceStartup;
			startDragX = gameObject.transform.position.x;
				
			if(!MoveOnlyX) FindAllItemsFromNow();
		}
	}
	
	public void ResetDrag(){
		mTouchID = int.MinValue;	//сбрасываем TouchID
		mPressed = false;			//сбрасываем то, що нажато
		mDragging = false;			//сбрасываем то, что перетаскивается
	}
	
	// конец перетаскивания
	protected override void OnDragDropRelease(GameObject surface)
	{
		//для Heap немного не то: сначала меняем состояние объекта на то, куда его двигать, а после уже перетаскивается
		//это нужно, когда UIDragDropContainer не видит дальше коллайдера и срабатывает сразу же событие drop not called 
		//перетаскивание которого обрывается
		//поэтому тут надо отследить состояние перетаскивания
			
		FindUnderContainer ();
		
		// State is set before base release because the container may report no drop; a non-empty
		// heap keeps DragHeap so OnDragDropEnd sends the stack to the bin.
		CurrentItemState = (itemsInHeap.size > 0) ? ItemState.DragHeap : ItemState.Parking;
			
		base.OnDragDropRelease(surface);
	}
	
	//двигает объект при перетягивании
	protected override void OnDragDropMove(Vector2 delta)
	{
		//чтобы не было глюка с перемещением объекта по вертикали при состоянии SlideHeap
		if (CurrentItemState == ItemState.SlideHeap) return;
		
		if (!MoveOnlyX) {
			//если начали потягота по высоте, при условии что слот был пуст изначально, меняем состояние
			if(Math.Abs(transform.position.x - startDragX) < 0.06 && delta.y < 10){
					base.OnDragDropMove(delta);
			//если опустили ниже, то для heap переходим в состояние SlideHeap
			}else if(itemsInHeap.size > 0){
				// With a heap attached, a sideways move ends the drag at once and flings the stack
				// into the bin rather than letting it move freely; the end handler skips a slide, so
				// depth and scale come down here.
				ResetDrag();
				ChangeDepth(false);
				ChangeLocalScale(false);
				GoTrashItemToBin(gameObject);
					
			//если не heap и опустили ниже Slate к <ItemState> ItemState.Drag
			} else {
				CurrentItemState = ItemState.Drag;
				base.OnDragDropMove (delta);
			}
		} else {
			base.OnDragDropMove(new Vector2(delta.x, 0));
		}
	}
	
	private void FindUnderContainer ()
	{
		if (CurrentItemState == ItemState.DragHeap || CurrentItemState == ItemState.Drag) {			
			if (!MoveOnlyX) {
				UIDragDropContainer givenContainer = null;
				hits.Clear ();
				// Point raycast with zero direction and distance returns every 2D collider under
				// the item's centre; only hits that carry a UIDragDropContainer are kept, limited
				// to the UI camera's culling mask and z range 0..1.
				hits.AddRange (Array.FindAll (Physics2D.RaycastAll (transform.position, Vector3.zero, 0, UICamera.currentCamera.cullingMask, 0, 1), p => p.collider.transform.GetComponent<UIDragDropContainer> () != null));
			
				if (hits.Count > 1) {
					// Sorted by widget depth, highest first, so hits[0] is the topmost container.
					// Each container collider needs a UIWidget here, or the comparison throws.
					hits.Sort ((r1, r2) => r2.collider.gameObject.GetComponent<UIWidget> ().depth.CompareTo (r1.collider.gameObject.GetComponent<UIWidget> ().depth));
				}
				if (hits.Count > 0) {
					givenContainer = hits [0].collider.transform.GetComponent<UIDragDropContainer> ();
				}
					
				// Parent changes only when the container under the item changes, not on every
				// frame it is hovered; moving off all containers clears both cached containers.
				if (givenContainer != null && lastRaycast != givenContainer) {	
				
					lastRaycast = givenContainer;
				
					//если есть незанятый тайл, делаем его родителем
					if (givenContainer.transform.childCount == 0) {
						lastEmptyRaycast = givenContainer;
						
						//меняем родителя для DragDropItem
						ChangeParent(lastEmptyRaycast.transform.parent.parent);
					} else if (givenContainer.GetComponentInChildren<Bin>() != null) {
						//если мы наводимся на DecompBin, то делаем его родителем 
						ChangeParent(givenContainer.transform);	
					} else if (givenContainer.GetComponentInChildren<TrashItem>() != null) {
						//если мы наводимся на еще не нулевой TrashItem, то делаем родителем 
						ChangeParent(givenContainer.transform.parent.parent);
					}
				} else if (givenContainer == null) {
					lastEmptyRaycast = null;
					
					lastRaycast = null;
				}
			}
		}
	}
	
	private void ChangeParent(Transform newParent)
	{
		if (transform.parent != newParent) {
	        transform.parent = newParent;
		}
	}
	
	protected override void OnDragDropEnd()
	{		
		// Slide states are driven by the flick tween; running the normal end logic would reparent
		// the item mid-flight.
		if (CurrentItemState == ItemState.Slide || CurrentItemState == ItemState.SlideHeap)
			return;
		//хотя смысл этой процедуры чтобы DragDropItem -> Idle, когда объект положен на свое место, почему-то срабатывает раньше,
		//пришлось поменять состояние, если и так <ItemState> ItemState.Idle
		
		ChangeDepth(false);
		ChangeLocalScale(false);
		
		//начало перемещения объекта в bin с Heap
		if (CurrentItemState == ItemState.DragHeap && itemsInHeap.size > 0)
		{
			GoTrashItemToBin(gameObject);
		}
		else if (CurrentItemState == ItemState.Drag || CurrentItemState == ItemState.DragHeap || CurrentItemState == ItemState.Parking)
		{
			//if we are in slide state we will not call ChekItems 
			if(Slide() == false) ChekItems ();
		}
	}
	
	//проверка того, куда попал объект 
	private void ChekItems()
	{
		//если мы находимся над bin при перетаскивании, то запускаем функцию bin GoItemInBin()
		if (lastRaycast != null && lastRaycast.GetComponentInChildren<Bin>() != null) {
			base.OnDragDropEnd ();
			
			//ставим коллайдер это DragDropItem на false
			transform.GetComponent<BoxCollider2D> ().enabled = false;
			
			//Переходим в состояние CurrentItemState = ItemState.InBin;
			//показываем в мусорку наш объект
			lastRaycast.GetComponentInChildren<Bin>().GoItemInBin(mItem.gameObject);
			
			//устанавливаем родителя в null
			Parent = null;
		}
		else if(lastRaycast != null && lastRaycast.transform.childCount >= 2 && !MoveOnlyX){
			//если мы находимся над тенью и там два объекта, смотрим какие объекты и менем DragDrop и TrashDrop

			BaseItem relIt;
			//если Transform имеет component TrashItem - там пустой слот поэтому [0]
			relIt = lastRaycast.transform.GetChild(0).GetComponent<BaseItem>();
			
			if(relIt is TrashItem && mItem is TrashItem){	
				ChangePosEachOther(relIt.gameObject, mItem.gameObject);
			}
			else if(relIt is Bin && mItem is Bin){
				ChangePosEachOther(relIt.gameObject, mItem.gameObject);
			}
			else if(relIt is Bin && mItem is TrashItem){
				//если мы перетаскиваем объект TrashItem на Bin, то он перейдет в bin
				base.OnDragDropEnd ();
		
				//переходим в состояние CurrentItemState = ItemState.InBin;
				(relIt as Bin).GoItemInBin(mItem.gameObject);
				
				//ставим коллайдер это DragDropItem на false
				transform.GetComponent<BoxCollider2D> ().enabled = false;
				
				//устанавливаем родителя в null
				Parent = null;	
			} 
			else{				
				ChangePositionTrashItem();	
			}
			
		}
		else if(MoveOnlyX){
			// Horizontal-only items swap solely with another Bin in their home slot; every other
			// case goes back to the start slot.
			if(mParent.transform.childCount > 0){
				BaseItem relIt;
				//если Transform имеет component TrashItem - там пустой слот поэтому [0]
				relIt = mParent.transform.GetChild(0).GetComponent<BaseItem>();
				
				if(relIt is Bin && mItem is Bin){
					ChangePosEachOther(relIt.gameObject, mItem.gameObject);
				} else{
					ReturnStartingPosition();
				}	
			} else {
				ReturnStartingPosition();
			}
		}
		else{			
			ChangePositionTrashItem();
		}
	}
	
	private void ChangePositionTrashItem(){
		if (lastRaycast != null && lastRaycast.transform.childCount < 2) {
			
			//для того, чтобы перетаскивать объект внутри TrasherArea
			Transform newRaycast = lastRaycast.reparentTarget != null ? lastRaycast.reparentTarget : lastRaycast.transform;
			
			//если мы кладем объект на SlotController
			if(newRaycast.GetComponent<SlotController>() != null){
				
				//проверка не переложили ли мы тот же слот назад
				if((newRaycast.childCount == 1 && newRaycast.GetComponentInChildren<BaseItem>() == mItem) || newRaycast.childCount == 0){
					
					//прекращаем перетаскивать объект и ставим его в новый слот
					CurrentItemState = ItemState.Idle;
					mTrans.parent = newRaycast;
					TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
					
					//запускаем звук при постановке объекта в слот для новой ячейки
					GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
					
					Parent = null;
				}
				else if(newRaycast.childCount == 1 && newRaycast.GetComponentInChildren<BaseItem>() != mItem) {
					// Swap only when the item is alone under its current parent; otherwise it
					// falls back to the nearest free slot.
					if(mItem.transform.parent.childCount == 1) {
							ChangePosEachOther(newRaycast.GetChild(0).gameObject, mItem.gameObject, true);
					} else {
						Transform nrc = FindNearestContainer();
						if(nrc != null){	
							CurrentItemState = ItemState.Idle;
							mTrans.parent = nrc;
							TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
							
							GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
							
							Parent = null;
							Debug.LogWarning("ChangePositionTrashItem-3");
						}
						else
						{
							ReturnStartingPosition();
						}
					}
				}
			}
			else // если кладем на другие объекты, то убираем слайс - делаем его как для ColumnController
			{
				Transform nrc = FindNearestContainer();
				if(nrc != null){	
					CurrentItemState = ItemState.Idle;
					mTrans.parent = nrc;
					TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
					
					GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
					
					Parent = null;	
				}
				else
				{
					ReturnStartingPosition();
				}
			}
		}
		else
		{
			Transform nrc = FindNearestContainer();
			if(nrc != null){	
				CurrentItemState = ItemState.Idle;
				mTrans.parent = nrc;
				TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
				
				GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
				
				Parent = null;	
			}
			else
			{
				ReturnStartingPosition();
			}
		}
	}
	
	private void FindNearContainers(GameObject first, GameObject second){
		CurrentItemState = ItemState.Idle;
		
		second.transform.parent = FindNearestContainer();
		TweenPosition.Begin(second, timeGoToNewPosition, Vector3.zero, false);
		
		first.transform.parent = FindNearestContainer();
		TweenPosition.Begin(first, timeGoToNewPosition, Vector3.zero, false);
		
		GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
		
		Parent = null;	
	}
	
	private void ChangePosEachOther(GameObject first, GameObject second, bool isOnly){
		CurrentItemState = ItemState.Idle;
		
		TweenPosition.Begin(second, timeGoToNewPosition, Vector3.zero, false);
		// If the home slot is no longer empty, the displaced item takes the nearest free slot
		// instead of stacking on top.
		if(!MoveOnlyX && Parent.transform.childCount > 0){
			first.transform.parent = FindNearestContainer();
		} else {
			first.transform.parent = Parent;
		}
		first.GetComponent<BaseItem>().CurrentState = ItemState.Idle;
		TweenPosition twInMove = TweenPosition.Begin(first, timeGoToNewPosition, Vector3.zero, false);
		// The displaced item is set to Idle again when its tween finishes, in case something
		// changed its state during the move.
		EventDelegate evDel = new EventDelegate(this, "ReturnCurrentState");
		evDel.parameters[0] = new EventDelegate.Parameter(first, "first");
		EventDelegate.Add(twInMove.onFinished, evDel, true);
		
		GameSoundManager.Instance.PlaySound("Item_swap");
		
		Parent = null;	
	}
	
	private void ReturnCurrentState(GameObject first){
		first.GetComponent<BaseItem>().CurrentState = ItemState.Idle;
	}
	
	private void ChangePosEachOther(GameObject first, GameObject second){
		if(!MoveOnlyX && first.transform.parent == Parent){ //если не перетаскивается преднер то меняем позициями элементы
			FindNearContainers(first, second);	
		} else {
			ChangePosEachOther(first, second, true);	
		}
		
	}
	
	private void ReturnStartingPosition(bool tweenOn){
		//прекращаем перетаскивать объект и ставим его в новый слот
		CurrentItemState = ItemState.Idle;
		mTrans.parent = Parent;
		
		if(tweenOn){
			TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
		} else {
			mTrans.localPosition = Vector3.zero;
		}
		
		Parent = null;
	}
	private void ReturnStartingPosition(){
		ReturnStartingPosition(true);
	}
	
	private void ChangeStateToIdle(){
		CurrentItemState = ItemState.Idle;	
	}
	
	//изменяет значение depth
	protected void ChangeDepth(bool change){
		//увеличивает в при сумировании
		if(change && draggingItemList.size > 0)
		{
			if (MoveOnlyX) {
				// Horizontal-only items are placed above the topmost widget of the last dragged
				// item, plus depthIncrement + 1. Example: top depth 20 gives depthIn 27.
				depthIn = draggingItemList[draggingItemList.size - 1].widgetTarget.depth + depthIncrement + 1;
			} else {
				depthIn = draggingItemList[draggingItemList.size - 1].widgetTarget.depth;
			}
		}
		
		if (MoveOnlyX) {
			ChangeDepthAllChild(transform.GetChild (0).GetComponentsInChildren<UIWidget>(true), change, depthIn);
		} else {
			// Other items add 3 + depthIn on top of depthIncrement. Example: depthIn 20 raises
			// every widget by 6 + 23 = 29.
			ChangeDepthAllChild(transform.GetChild (0).GetComponentsInChildren<UIWidget>(true), change, 3 + depthIn);
		}
		
		depthIsUp = change;
	}
	
	//изменяет позиции всех Transform при перетаскивании плюсует depth при bChange = true и при перетаскивании bChange = false вычитает
	private void ChangeDepthAllChild(UIWidget[] masWidget, bool bChange, int plusIncrement){
		for(int i = 0; i < masWidget.Length; i ++)
		{
			// Raising happens only when not already raised, and lowering subtracts the same
			// amount, so calls must stay paired. A change in depthIn between the two calls would
			// leave the widgets at a different depth.
			if(bChange && !depthIsUp)
			{
				masWidget[i].depth = masWidget[i].depth + depthIncrement + plusIncrement;
			}
			else if(depthIsUp)
			{
				masWidget[i].depth = masWidget[i].depth - depthIncrement - plusIncrement;
				depthIn = 0; //обнуляем свойства добавочного depth
			}
		}
		
		if(bChange)
		{	
			List<UIWidget> list = new List<UIWidget>(masWidget);
			
			list.Sort((a,b) => b.depth.CompareTo(a.depth));
			
			// The static list records the highest widget of each dragged item, so later drags can
			// stack above it; the entry is removed when the depth is lowered.
			transformDepItem = new TransformDepth(transform, list[0]);
			draggingItemList.Add(transformDepItem);
		}
		else
		{
			draggingItemList.Remove(transformDepItem);
		}
	}
	
	//меняем масштаб для родителя при перетаскивании
	protected void ChangeLocalScale(bool change){
		if (change) {
			if (MoveOnlyX) {
				// Horizontal-only items require at least two children; both scales are saved so
				// they can be restored exactly.
				Transform child1 = transform.GetChild (0).transform;
				Transform child2 = transform.GetChild (1).transform;
				
				startPositions.Release ();
				
				startPositions.Add (child1.localScale);
				startPositions.Add (child2.localScale);
				
				// The new Vector3 has no z argument, so z scale becomes 0.
				child1.localScale = new Vector3 (child1.localScale.x + upLocalScale, child1.localScale.y + upLocalScale);
				child2.localScale = new Vector3 (child2.localScale.x + upLocalScale, child2.localScale.y + upLocalScale);
				child2.localPosition = new Vector3 (child2.localPosition.x, child2.localPosition.y);
			} else {
				Transform child0 = transform.GetChild (0).transform;
				startLocalScale = child0.localScale;
				child0.localScale = new Vector3 (child0.localScale.x + upLocalScale, child0.localScale.y + upLocalScale);
			}
		} else {
			// Restore runs only while children exist. A restore without a prior raise reuses the
			// last saved startLocalScale.
			if (transform.childCount > 0) {
				if (MoveOnlyX)
				{
					if(startPositions.size > 0){
						transform.GetChild (0).transform.localScale = startPositions[0];
						transform.GetChild (1).transform.localScale = startPositions[1];	
						transform.GetChild (1).transform.localPosition = new Vector3 (transform.GetChild (1).transform.localPosition.x, transform.GetChild (1).transform.localPosition.y);
						startPositions.Release ();
					} else {
						transform.GetChild (0).transform.localScale = startLocalScale;
					}
					
				} else {
					transform.GetChild (0).transform.localScale = startLocalScale;	
				}
			}
		}
	}
	
	//Слайдит объект вверх
	private bool Slide(){
		//проверка, что тип устройства - мышь
		if(UICamera.currentTouchID != -100){
			//если мы выше значения -0.8f, то начинаем отсчитывать, чтобы было смысл слайдить
			//потому что если мы перетаскиваем объект, то не по прямой слайд не будет слайдить
			if(transform.position.y > -0.8f){
				//разброс в x при слайде
				Vector2 totDelt = UICamera.GetTouch(UICamera.currentTouchID).totalDelta;
								
				//прошло реальное время
				float relTime = Time.realtimeSinceStartup;
				
				//если мы не на bin'е и мы не перетаскиваем элемент и прошло менее 0.2 сек, делам слайд куда надо
				if(transform.GetComponent<Bin>() == null && (relTime - timeOffSlide) < 0.2f && Math.Abs(totDelt.x) < 55 && totDelt.y < downPoinForSlide){
					GoTrashItemToBin(gameObject);
					return true;
				}
			}
		}
		return false;
	}
	
	// здесь мы запускаем объекты по слайдингу выкидываем в Bin - обычный и Heap
	private void GoTrashItemToBin(GameObject source){
		// Both comparisons cannot be true at once, so this early return never fires.
		if(CurrentItemState == ItemState.SlideHeap && CurrentItemState == ItemState.Slide)
			return;
			
		
			CurrentItemState = (itemsForHeap.size > 0) ? ItemState.SlideHeap : ItemState.Slide;
		
		// x snaps back to where the drag began so the fall stays in its own column.
		source.transform.position = new Vector3(startDragX, transform.position.y, 0);
		transform.GetComponent<BoxCollider2D>().enabled = true;
		
		TweenPosition twInMove;
		
		if(Parent != null){
			// Target y of -1.2 is in world space (the last argument is true), below the board,
			// under the home column.
			twInMove = TweenPosition.Begin(source, timeMoveInTrshBin, new Vector3(Parent.position.x, -1.2f, 0), true);
		}
		else{
			twInMove = TweenPosition.Begin(source, timeMoveInTrshBin, new Vector3(transform.parent.position.x, -1.2f, 0), true);
		}
					
		twInMove.ignoreTimeScale = false;
		
		Parent = null;
	}
	
	//этод метод используется для поиска первого элемента внизу нажатого, что бы при слайде отправлять все эти элементы в Heap
	private void FindAllItemsFromNow(){	
		// Heap search needs a slot inside a ColumnController; otherwise it is a plain drag.
		if (Parent == null || Parent.parent == null) {
			CurrentItemState = ItemState.Drag;	
			return;
		}
		//стартовый опорный ColumnController - от него будем брать все объекты и выбирать из них нужные
		ColumnController stCol = Parent.parent.GetComponentInParent<ColumnController>();
		if (stCol == null) {
			CurrentItemState = ItemState.Drag;
			return;
		}
		Transform CC= stCol.transform;
		
		//находим все SlotController controller в мульти контейнере
		List<SlotController> sc = new List<SlotController>();
		sc.AddRange(CC.GetComponentsInChildren<SlotController>());
			
		//берем все те, которые занаходяться под нами
		sc = sc.FindAll(s => s.transform.position.y < transform.position.y && s.transform.position.y > downBoard && s.transform.childCount > 0);

		//сортируем их по значению Y
		sc.Sort ((x, y) => x.transform.position.y < y.transform.position.y ? 1 : -1);
		
		itemsForHeap.Release();
		
		//кладем все объекты этого типа в itemsForHeap
		foreach (SlotController s in sc) {
			TrashItem it = s.GetComponentInChildren<TrashItem>();
			
			// Collection stops at the first slot holding a different type or no trash; that item, or
			// the slot, becomes the boundary where the stack is released.
			if (it != null && it.TypeOfTrash == mItem.TypeOfTrash)
				itemsForHeap.Add (it);
			else {
				cancelTrasItem = it != null ? it.transform : s.transform;
				break;
			}
		}
		
		//если в списке не пустота, то начинаем перетаскивание в heap
		CurrentItemState = (itemsForHeap.size > 0) ? ItemState.DragHeap : ItemState.Drag;
	}
	
	private void Update(){
		if (CurrentItemState == ItemState.Drag || CurrentItemState == ItemState.DragHeap)
			FindUnderContainer ();
		
		//itemsForHeap мы имеем список объектов, которые под нами и которых еще нет в itemsInHeap, что бы положить в Heap
		if (CurrentItemState == ItemState.DragHeap || CurrentItemState == ItemState.SlideHeap) { //для того чтобы избежать глюков положить в heap при DragHeap
			for (int k = 0; k < itemsForHeap.size; k ++) {
			//взяли первый объект и смотрим, если мы ниже его и его нет в itemsInHeap, то переносим его в heap и перенесенный удаляем из списка, через цикл слэдующий найдет нужный объект те это самый верхний
				if (transform.position.y <= itemsForHeap [k].transform.position.y && itemsForHeap [k].CurrentState == ItemState.Idle) {
					
					//делаем перетаскиваемый объект родителем
					itemsForHeap [k].transform.parent = transform;
					
					//ставим его в центр
					itemsForHeap [k].transform.localPosition = Vector3.zero;
					
					//отключаем коллайдер
					itemsForHeap [k].GetComponent<BoxCollider2D> ().enabled = false;
					
					//ставим статус перетаскивания
					itemsForHeap [k].GetComponent<DragDropItem> ().enabled = false;
						
					itemsForHeap [k].CurrentState = ItemState.InHeap;	//объект в Heap
					
					//увеличиваем depth
					UIWidget[] masWidget = itemsForHeap[k].GetComponentsInChildren<UIWidget>();
					for(int i = 0; i < masWidget.Length; i ++)
					{
						// Depth raised by depthIncrement - 1 so stacked items sit just under the
						// carrier's raised widgets.
						masWidget[i].depth = masWidget[i].depth + (depthIncrement - 1);
					}
						
					itemsInHeap.Add (itemsForHeap [k]);
					// RemoveAt shifts the list while k still advances, so the next item is skipped
					// until a later frame.
					itemsForHeap.RemoveAt (k);
				}
			}
					
			//итак у нас есть Heap из объектов, которые надо анимированно перекинуть в мусорку, и есть последний объект
			//который также должен попасть в мусорку, но отдельно от всех
			//показателем того, что он последний является переменная cancelTrasItem
			if (cancelTrasItem != null && itemsInHeap.size > 0 && transform.position.y <= cancelTrasItem.transform.position.y) {
					//перетаскиваемый объект падает отдельной анимацией в бин
					CurrentItemState = ItemState.Slide;
					
						
					//включаем коллайдер
					transform.GetComponent<BoxCollider2D> ().enabled = true;
					
					//изменяем depth и позицию
					ChangeDepth(false);
					ChangeLocalScale(false);
						
					GoTrashItemToBin (gameObject);
			} else if(lastRaycast != null && lastRaycast.GetComponentInChildren<Bin>() != null) { //начало перемещения объекта в bin без Heap
					base.OnDragDropEnd();
				
					//ставим коллайдер это DragDropItem на false
					transform.GetComponent<BoxCollider2D>().enabled = false;
					
					//переходим в состояние CurrentItemState = ItemState.InBin;
					//показываем в мусорку наш объект
					lastRaycast.GetComponentInChildren<Bin>().GoItemInBin(mItem.gameObject);
					
					//устанавливаем родителя в null
					Parent = null;
			}
		}
		
		base.Update();
	}

	//Ищет ближайший доступный контейнер
	private Transform FindNearestContainer(){
		// At most 100 colliders within radius 0.5 are considered; free means a SlotController with
		// no TrashItem below it. Returns null when none exist.
		Collider2D[] colMass = new Collider2D[100];
		int iCountCollider = Physics2D.OverlapCircleNonAlloc(new Vector2(transform.position.x, transform.position.y), 0.5f, colMass);
		
		List<Collider2D> col = new List<Collider2D>();
		col.AddRange(Array.FindAll(colMass, c => c != null && c.GetComponent<SlotController>() != null && c.GetComponentInChildren<TrashItem>() == null));
		// The comparer never returns 0, even for equal distances, which List.Sort tolerates for
		// ordering purposes.
		col.Sort((x,y) => Vector3.Distance(transform.position, x.transform.position) > Vector3.Distance(transform.position, y.transform.position) ? 1 : -1);
		return col.Count > 0 ? col[0].transform : null;
	}

}
