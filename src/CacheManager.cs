using UnityEngine;

/// <summary>
/// Pool of prebuilt trash pieces reused by the columns instead of instantiating and destroying them
/// during play.
/// </summary>
public class CacheManager : MonoBehaviour
{
	static CacheManager instance = null;
	//Reference to the GameObject
	public GameObject prefabGameObject;
	//The number of items needed
	public int sizeListTrashItems = 40;
	//List of all GameObjects
	public BetterList<GameObject> listTrashItems = new BetterList<GameObject> ();

	//Create the Singleton
	public static CacheManager Instance {
		get {
			// If there is no instance of CacheManager, create one
			if(instance == null)
			{
				// A pool created here has no prefab assigned, so it starts empty until items are
				// returned to it.
				instance = new GameObject("CacheManager").AddComponent<CacheManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		// A second instance removes its own object, yet GenerateTrashItems below still runs on it.
		if(instance)
			DestroyImmediate(gameObject);
		else
			instance = this;
		//Create the list is filled with prefabGameObject
		GenerateTrashItems ();
	}

	//Filled the list with prefabGameObject.
	private void GenerateTrashItems()
	{
		//Check that there is prefabGameObject
		if (prefabGameObject != null) {
			//Create as many prefabGameObject as sizeListTrashItems
			for(int i = 0; i < sizeListTrashItems; i++)
			{
				//Create a game object for a prefabGameObject instance
				GameObject go = NGUITools.AddChild(this.gameObject, prefabGameObject);
				// Pooled pieces stay inactive until NextItem hands them out.
				go.SetActive(false);
				//Add an instance to the list
				listTrashItems.Add (go);
			}
		}
	}

	//Returns the last object and removes it from the list
	public Transform NextItem () 
	{
		// Takes from the end so removal is cheap; an empty pool has size 0 and indexing -1 fails.
		GameObject trashItem = listTrashItems [listTrashItems.size - 1];
		listTrashItems.RemoveAt (listTrashItems.size - 1);
		trashItem.GetComponent<BoxCollider2D> ().enabled = true;
		trashItem.GetComponent<DragDropItem> ().enabled = true;
		// Regenerated before activation so the piece shows its new trash type on its first visible
		// frame.
		trashItem.GetComponent<TrashItem> ().RegenerateItem ();
		trashItem.SetActive(true);
		// Reset after activation; the caller then reparents it and zeroes the position again.
		trashItem.transform.localPosition = Vector3.zero;
		return trashItem.transform;
	}

	//Removes items from the scene and adds them to the cache instead of destroying
	public void AddItem(GameObject target)
	{
		// Includes inactive children and returns every TrashItem under target, not just target
		// itself.
		TrashItem[] trashItems = target.GetComponentsInChildren<TrashItem>(true);
		for(int i = 0; i < trashItems.Length; i++)
		{
			trashItems[i].CurrentState = ItemState.InCache;
			// The state is set before reset so other code no longer treats the piece as moving.
			listTrashItems.Add (ResetItemSetting(trashItems[i].transform));
			trashItems[i].gameObject.SetActive(false);
		}
	}

	//Reset all items after touch and delete all Tweens.
	private GameObject ResetItemSetting(Transform target)
	{
		// Tweens added while the piece was dragged or thrown are removed so they cannot move it
		// after reuse.
		TweenPosition tweenPos = target.GetComponent<TweenPosition> ();
		if (tweenPos != null) {
			tweenPos.enabled = false;
			Destroy (tweenPos);
		}
		TweenScale tweenScale = target.GetComponent<TweenScale> ();
		if (tweenScale != null) {
			tweenScale.enabled = false;
			Destroy (tweenScale);
		}
		// Reparenting to the pool keeps the piece out of the column hierarchies being cleared.
		target.parent = this.transform;
		target.localPosition = Vector3.zero;
		target.localScale = Vector3.one;
		// GetChild throws rather than returning null when there is no child, so every pooled piece
		// must have one.
		if (target.GetChild (0) != null) {
			DefaultLocalScale(target.GetChild (0));
		}
		target.GetComponent<DragDropItem> ().enabled = true;
		target.GetComponent<BoxCollider2D> ().enabled = true;
		return target.gameObject;
	}

	//Returns the size of the underlying sprite to the original.
	private void DefaultLocalScale(Transform child)
	{
		child.localScale = Vector3.one;
	}
}
