using UnityEngine;

/// <summary>
/// Shows each tutorial once: a target (a trash item or a bin) is recorded per kind and, as soon as it
/// is on screen and the game is playing, the game pauses and the tutorial popup points at it.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public GameObject tutorialPopup;

	static TutorialController instance;

	// Indexed by TutorialPopups: LearnToPlay, ToxicItem, HeapItem, BinFull.
	readonly Transform[] waiting = new Transform[4];
	float screenTop = 0.9f;
	float screenBottom = -1f;

	public static TutorialController Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("TutorialController").AddComponent<TutorialController>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void LearnToPlayTutorial(Transform target) { waiting[(int)TutorialPopups.LearnToPlay] = target; }
	public void ToxicTutorial(Transform target) { waiting[(int)TutorialPopups.ToxicItem] = target; }
	public void HeapTutorial(Transform target) { waiting[(int)TutorialPopups.HeapItem] = target; }
	public void BinTutorial(Transform target) { waiting[(int)TutorialPopups.BinFull] = target; }

	public void ResetTutorial(bool isPlay)
	{
		GameSettings.Instance.IsPlayLearnToPlay = isPlay;
		GameSettings.Instance.IsPlayToxicTutorial = isPlay;
		GameSettings.Instance.IsPlayHeapTutorial = isPlay;
		GameSettings.Instance.IsPlayBinTutorial = isPlay;
	}

	public void ResetValues()
	{
		for (int i = 0; i < waiting.Length; i++)
			waiting[i] = null;
	}

	static bool IsWanted(TutorialPopups kind)
	{
		switch (kind)
		{
			case TutorialPopups.LearnToPlay: return GameSettings.Instance.IsPlayLearnToPlay;
			case TutorialPopups.ToxicItem: return GameSettings.Instance.IsPlayToxicTutorial;
			case TutorialPopups.HeapItem: return GameSettings.Instance.IsPlayHeapTutorial;
			default: return GameSettings.Instance.IsPlayBinTutorial;
		}
	}

	// A bin for the bin tutorial, a toxic or a heap piece for theirs, an ordinary piece for learn-to-play.
	static bool IsKind(BaseItem item, TutorialPopups kind)
	{
		TrashItem trash = item as TrashItem;
		switch (kind)
		{
			case TutorialPopups.LearnToPlay: return trash != null && trash.TypeOfTrash != TrashType.Toxic && trash.TypeOfTrash != TrashType.Heap;
			case TutorialPopups.ToxicItem: return trash != null && trash.TypeOfTrash == TrashType.Toxic;
			case TutorialPopups.HeapItem: return trash != null && trash.TypeOfTrash == TrashType.Heap;
			default: return trash == null;
		}
	}

	static void Done(TutorialPopups kind)
	{
		switch (kind)
		{
			case TutorialPopups.LearnToPlay: GameSettings.Instance.IsPlayLearnToPlay = false; break;
			case TutorialPopups.ToxicItem: GameSettings.Instance.IsPlayToxicTutorial = false; break;
			case TutorialPopups.HeapItem: GameSettings.Instance.IsPlayHeapTutorial = false; break;
			default: GameSettings.Instance.IsPlayBinTutorial = false; break;
		}
	}

	void Update()
	{
		for (int i = 0; i < waiting.Length; i++)
		{
			Transform target = waiting[i];
			if (target == null)
				continue;
			// A target that went back to the pool, came out of it as another kind, was picked up or is done
			// with is dropped.
			BaseItem item = target.GetComponent<BaseItem>();
			if (!target.gameObject.activeInHierarchy || item == null || item.CurrentState != ItemState.Idle || !IsWanted((TutorialPopups)i) || !IsKind(item, (TutorialPopups)i))
			{
				waiting[i] = null;
				continue;
			}
			if (PopupStack.CurrentPopup != null || GameController.Instance.currentStateGame != GameState.Play)
				return;
			float y = target.position.y;
			if (y < screenTop && y > screenBottom)
			{
				waiting[i] = null;
				Show(target, (TutorialPopups)i);
				return;
			}
		}
	}

	void Show(Transform target, TutorialPopups kind)
	{
		GameController.Instance.currentStateGame = GameState.Pause;
		Time.timeScale = 0;
		GameObject popup = NGUITools.AddChild(NGUITools.GetRoot(target.gameObject), tutorialPopup);
		PopupStack.Instance.OpenPopup(popup);
		popup.GetComponent<TutorialPopup>().ShowTutorial(target, kind);
		Done(kind);
	}
}
