using UnityEngine;

/// <summary>
/// A bin at the foot of a column. It takes the trash that reaches it (riding the column, sliding, or
/// dropped on it) with its stack, counts what matches its type up to its capacity, and is emptied by a
/// tap. A matching stack of two or more is a combo.
/// </summary>
public class Bin : BaseItem
{
	public TrashType trashType;
	public UISprite coverSprite;
	public UILabel labelCapacity;
	public GameObject trace;
	public GameObject traceLigth;
	public ComboStaff comboStaff;

	public const int unlimitedPlusCapacity = 99;
	static readonly Collider2D[] overlaps = new Collider2D[64];

	BoxCollider2D box;
	int count;
	int capacity;
	bool unlimited;
	bool isFull;

	void Awake()
	{
		typeOfTrash = trashType;
		box = GetComponent<BoxCollider2D>();
	}

	void OnEnable()
	{
		Messenger.AddListener("StartGame", ResetBin);
		Messenger.AddListener("ReloadScene", ResetBin);
		ResetBin();
	}

	void OnDisable()
	{
		Messenger.RemoveListener("StartGame", ResetBin);
		Messenger.RemoveListener("ReloadScene", ResetBin);
		SetFull(false);
	}

	void ResetBin()
	{
		int plus = BinItemsManager.Instance.GetPlusBinCapacity(trashType);
		unlimited = plus >= unlimitedPlusCapacity;
		capacity = BinItemsManager.Instance.GetMainBinCapacity(trashType) + plus;
		count = 0;
		SetFull(false);
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (labelCapacity != null)
			labelCapacity.text = unlimited ? count.ToString() : count + "/" + capacity;
	}

	/// <summary>
	/// Catches the trash whose centre is in (or already below) the bin's box: pieces riding a column
	/// (Idle in a slot) or sliding down. Dragged pieces have no collider and are left alone. It works
	/// while time runs: a tutorial's drag lets the piece move before the round is back to Play.
	/// </summary>
	void Update()
	{
		if (box == null || Time.timeScale == 0)
			return;
		Bounds bounds = box.bounds;
		int n = Physics2D.OverlapCircleNonAlloc(transform.position, bounds.extents.magnitude, overlaps);
		for (int i = 0; i < n && Time.timeScale > 0; i++)
		{
			TrashItem item = overlaps[i].GetComponent<TrashItem>();
			if (item == null || !IsCatchable(item))
				continue;
			Vector3 p = item.transform.position;
			if (p.x >= bounds.min.x && p.x <= bounds.max.x && p.y <= bounds.max.y)
				GoItemInBin(item.gameObject);
		}
	}

	static bool IsCatchable(TrashItem item)
	{
		if (item.CurrentState == ItemState.Slide || item.CurrentState == ItemState.SlideHeap)
			return true;
		return item.CurrentState == ItemState.Idle && item.transform.parent != null && item.transform.parent.GetComponent<SlotController>() != null;
	}

	/// <summary>
	/// Takes the piece with the pieces stacked on it, reports it ("VerifyTypes": bin, piece, full
	/// before) and gives all of them back to the pool.
	/// </summary>
	public void GoItemInBin(GameObject item)
	{
		TweenPosition tween = item.GetComponent<TweenPosition>();
		if (tween != null)
			tween.enabled = false;
		TrashItem trash = item.GetComponent<TrashItem>();
		TrashItem[] pieces = item.GetComponentsInChildren<TrashItem>();
		bool wasFull = isFull;

		Messenger.Broadcast<GameObject, GameObject, bool>("VerifyTypes", gameObject, item, wasFull);

		if (trash != null && trash.TypeOfTrash == trashType && !wasFull)
		{
			count = unlimited ? count + pieces.Length : Mathf.Min(count + pieces.Length, capacity);
			UpdateLabel();
			if (pieces.Length > 1)
				ShowCombo(pieces.Length);
			if (!unlimited && count >= capacity)
				SetFull(true);
		}
		// A game over set off by this piece may have pooled it already.
		if (trash == null || trash.CurrentState != ItemState.InCache)
			CacheManager.Instance.AddItem(item);
	}

	void ShowCombo(int stackSize)
	{
		ComboType type = (ComboType)System.Math.Min(stackSize - 2, (int)ComboType.MEGA);
		int bonus = GameSettings.Instance.GetComboBonus(type);
		if (comboStaff != null)
		{
			comboStaff.gameObject.SetActive(true);
			comboStaff.UpdateLabels(Localization.Get(type.ToString()), "+" + bonus);
			comboStaff.CancelInvoke("ResetPosition");
			comboStaff.Invoke("ResetPosition", GameSettings.Instance.comboShowTime);
		}
		Messenger.Broadcast<int>("AddScore", bonus);
	}

	void SetFull(bool full)
	{
		if (isFull == full)
			return;
		isFull = full;
		PulseTrashBin(full, false);
		// The looping sound is shared by all full bins: 100 adds one, 50 removes one.
		GameSoundManager.Instance.PlaySound("Bin_full", true, full ? 100f : 50f);
		if (full && GameSettings.Instance.IsPlayBinTutorial)
			TutorialController.Instance.BinTutorial(transform);
	}

	/// <summary>
	/// Shows or hides the full-bin look: the trace and a pulsing cover (on real time when
	/// ignoreTimeScale, as under a tutorial that pauses the game).
	/// </summary>
	public void PulseTrashBin(bool isOn, bool ignoreTimeScale)
	{
		if (trace != null)
			trace.SetActive(isOn);
		if (traceLigth != null)
			traceLigth.SetActive(isOn);
		if (coverSprite == null)
			return;
		if (isOn)
		{
			TweenScale pulse = TweenScale.Begin(coverSprite.gameObject, 0.3f, new Vector3(1.1f, 1.1f, 1f));
			pulse.style = UITweener.Style.PingPong;
			pulse.ignoreTimeScale = ignoreTimeScale;
		}
		else
		{
			TweenScale pulse = coverSprite.GetComponent<TweenScale>();
			if (pulse != null)
				pulse.enabled = false;
			coverSprite.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// A tap empties the bin.
	/// </summary>
	public void OnBinCleanEvent()
	{
		if (count == 0)
			return;
		count = 0;
		SetFull(false);
		UpdateLabel();
		Messenger.Broadcast("BinRecycle");
	}
}
