/*
 * Scrolls a column of trash items as two parts moved by position tweens, refilling a part with
 * random items from the cache each time its tween ends. Messages from the Messenger change the
 * speed, the item density, pause and restart; OnEnable and OnDisable add and remove the same six
 * listeners. Error slowdowns add a temporary extra duration that a coroutine removes second by
 * second, and tutorial items are chosen from the generated trash.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ColumnController : MonoBehaviour
{
	public GameObject FirstPart, SecondPart;

	private TweenPosition firstTween, secondTween;

	private float duration;

	//Number of column heights the column travels
	private float countOfBlock = 2f;
	//Height column
	private int countOfSprite = 11;
	//Height of background. Depends how many background, more -> smother columns
	private int sizeSpriteX = 256;

	//Columns position
	private float startX, startY;
	private float heithOfBlocks;
	private Vector3 startScale = Vector3.one;
	private Vector3 startPos, endPos;
	private float speedError;
	private IEnumerator returnSpeedRoutine;

	public int numberOfCollumn = 1;
	public int randomRange = 8;

	void OnEnable()
	{
		Messenger.AddListener<float> ("SpeedUp", ChangeSpeed);
		Messenger.AddListener<int> ("RandomChange", RandomChange);
		Messenger.AddListener ("ReloadScene", ReloadScene);
		Messenger.AddListener<float> ("ErrorSpeed", ChangeSpeedError);
		Messenger.AddListener ("GameOver", CleanItemInRoot);
		Messenger.AddListener ("StateGameChange", PauseCollumn);

		StartCollumn ();
		DeleteStuckItems ();
	}

	void OnDisable ()
	{
		Messenger.RemoveListener<float> ("SpeedUp", ChangeSpeed);
		Messenger.RemoveListener<int> ("RandomChange", RandomChange);
		Messenger.RemoveListener ("ReloadScene", ReloadScene);
		Messenger.RemoveListener<float> ("ErrorSpeed", ChangeSpeedError);
		Messenger.RemoveListener ("GameOver", CleanItemInRoot);
		Messenger.RemoveListener ("StateGameChange", PauseCollumn);

		CleanTweens ();
	}

	//Prepare tweens
	void StartCollumn ()
	{
		firstTween = FirstPart.GetComponent<TweenPosition> ();
		secondTween = SecondPart.GetComponent<TweenPosition> ();
		// Both values come from the first level config, so a restart also discards any density set
		// through RandomChange.
		duration = GameSettings.Instance.levelConfig [0].speed;
		randomRange = GameSettings.Instance.levelConfig [0].quantity;
		StartTweens ();
	}

	/// <summary>
	/// Only Pause and Play states change the tweens; any other state leaves them as they are.
	/// </summary>
	void PauseCollumn ()
	{
		if(GameController.Instance.currentStateGame == GameState.Pause)
		{
			firstTween.enabled = false;
			secondTween.enabled = false;
		}
		else if(GameController.Instance.currentStateGame == GameState.Play)
		{
			firstTween.enabled = true;
			secondTween.enabled = true;
		}
	}
	//Start new tween
	void StartTweens ()
	{
		// With the defaults, 256 * 11 = 2816 units per column height; startPos sits one height
		// down (-2816) and endPos two heights down (-5632).
		heithOfBlocks = sizeSpriteX * countOfSprite;

		startPos = new Vector3 (startX, startY - heithOfBlocks);
		endPos = new Vector3 (startX, startY - heithOfBlocks * countOfBlock);

		secondTween.enabled = false;
		secondTween.transform.localPosition = Vector3.zero;

		// The first part travels one height in half the time while the second travels two heights
		// in the full time, so both move at the same speed; with duration 10, the first runs 5
		// seconds and the second 10.
		duration = duration / 2f; 
		DestroyAllChild (FirstPart);
		DestroyAllChild (SecondPart);
		GenerateNewItems (SecondPart);
		StartTween (firstTween);
		// Any later restart of a part through ResetTween starts at the top with the full duration,
		// so the two parts stay half a cycle apart.
		startPos = new Vector3 (startX, startY);
		duration = duration * 2f;  
		StartTween (secondTween );
		ChangeSpeed (duration);
	}

	//Moves column with special parameters
	void StartTween (TweenPosition target)
	{
		target.enabled = false;
		target.from = startPos;
		target.to = endPos;
		target.duration = duration;
		target.ResetToBeginning ();
		target.enabled = true;
		target.ignoreTimeScale = false;
		// The finish handler restarts whichever part ended, so each part loops until its tween is
		// disabled.
		target.AddOnFinished (ResetTween);
	}

	//Update column after end of the tweenPosition
	void ResetTween ()
	{
		StartTween (UITweener.current.GetComponent<TweenPosition> ());
		GenerateNewItems (UITweener.current.gameObject);
	}

	//Creates new TrashItem and adds it to the parrentObject
	void GenerateNewItems (GameObject parrentObject)
	{
		// Each child of the part is a slot; the slot loop below runs over them after earlier items
		// are returned to the cache.
		DestroyAllChild (parrentObject);
		Transform tutorItem = null;
		for (int i = 0; i < parrentObject.transform.childCount; i++) {
			// The integer overload excludes its upper bound, so a slot is filled with chance
			// 1/(randomRange - 1): 1/7 for 8, and every slot for 2.
			if (UnityEngine.Random.Range (1, randomRange) == 1) {
				Transform trash = CacheManager.Instance.NextItem ();
				trash.parent = parrentObject.transform.GetChild (i);
				trash.localScale = startScale;
				trash.localPosition = Vector3.zero;
				trash.GetChild(0).Rotate(0f, 0f, UnityEngine.Random.Range(0, 360));
				TrashType currentTrashType = trash.GetComponent<TrashItem> ().TypeOfTrash;
				if (GameSettings.Instance.IsPlayLearnToPlay && currentTrashType != TrashType.Heap && currentTrashType != TrashType.Toxic) {
					// Only the last plain item placed in this pass becomes the learn-to-play
					// target, started once after the loop, while heap and toxic tutorials start
					// for each matching item.
					tutorItem = trash;
				}
				else if (GameSettings.Instance.IsPlayHeapTutorial && currentTrashType == TrashType.Heap) {
					TutorialController.Instance.HeapTutorial(trash);
				}
				else if (GameSettings.Instance.IsPlayToxicTutorial && currentTrashType == TrashType.Toxic) {
					TutorialController.Instance.ToxicTutorial(trash);
				}
			}
		}

		if (GameSettings.Instance.IsPlayLearnToPlay && tutorItem != null) {
			TutorialController.Instance.LearnToPlayTutorial (tutorItem);
		}
	}

	//Hides all child object for parrentObject and add them to the cache
	void DestroyAllChild (GameObject parrentObject)
	{
		TrashItem[] trashItems = parrentObject.GetComponentsInChildren<TrashItem> (true);
		for (int i = 0; i < trashItems.Length; i++) {
			CacheManager.Instance.AddItem (trashItems [i].gameObject);
		}
	}

	//Select new TrashItem for tutorial
	public void NextTrashItemForTutorial (TrashItem target)
	{
		// Candidates are idle items above world height 1, sorted lowest first, so each tutorial
		// picks the lowest qualifying item.
		var lotsTrash = transform.GetComponentsInChildren<TrashItem> ().Where(p => p.CurrentState == ItemState.Idle && p.transform.position.y > 1f).ToList();
		if (lotsTrash.Count > 0) {
			lotsTrash.Sort((a1, b1) => a1.transform.position.y.CompareTo(b1.transform.position.y));
			if (GameSettings.Instance.IsPlayLearnToPlay) {
				var res = lotsTrash.Where(p => p.TypeOfTrash != TrashType.Toxic && p.TypeOfTrash != TrashType.Heap).ToList();
				if(res.Count > 0)
					TutorialController.Instance.LearnToPlayTutorial(res[0].transform);
			}
			else if(GameSettings.Instance.IsPlayHeapTutorial && target.TypeOfTrash == TrashType.Heap)
			{
				TrashItem trashTutor = lotsTrash.Find(p => p.TypeOfTrash == TrashType.Heap);
				if(trashTutor != null)
					TutorialController.Instance.HeapTutorial(trashTutor.transform);
			}
			else if(GameSettings.Instance.IsPlayToxicTutorial && target.TypeOfTrash == TrashType.Toxic)
			{
				TrashItem trashTutor = lotsTrash.Find(p => p.TypeOfTrash == TrashType.Toxic);
				if(trashTutor != null)
					TutorialController.Instance.ToxicTutorial(trashTutor.transform);
			}
		}
	}

	//Control speed
	void ChangeSpeed (float value)
	{
		int stepGameplay = GameSettings.Instance.stepSpeed;

		// The float overload includes both bounds: value 10 with stepSpeed 2 and no error gives a
		// duration between 8 and 12.
		float durationCounts = UnityEngine.Random.Range (value - stepGameplay, value + stepGameplay) + speedError;
		// Durations are compared after truncation, so 10.3 and 10.9 count as equal and both parts
		// get the same duration; otherwise the first part keeps half of it.
		if ((int)firstTween.duration == (int)secondTween.duration) {
			firstTween.duration = secondTween.duration = durationCounts;
		} else {
			firstTween.duration = durationCounts / 2;
			secondTween.duration = durationCounts;
		}
		duration = durationCounts;
	}

	//Slows the column down after an error, then recovers it second by second
	void ChangeSpeedError (float value)
	{
		// A new error is ignored while an earlier one is still being recovered.
		if (speedError == 0) {
			speedError = value;
			// With duration 10 and an error of 2.5 the column runs at 12.5, then 11.5, 10.5 and
			// back to 10 as the coroutine steps down.
			ChangeSpeedColumn (duration + speedError);
			returnSpeedRoutine = ReturnSpeed ();
			StartCoroutine (returnSpeedRoutine);
		}
	}

	//Change speed
	void ChangeSpeedColumn (float value)
	{
		if ((int)firstTween.duration == (int)secondTween.duration) {
			firstTween.duration = secondTween.duration = value;
		} else {
			firstTween.duration = value / 2;
			secondTween.duration = value;
		}
		duration = value;
	}

	//Change value every second until track speed does not reach the previous
	IEnumerator ReturnSpeed ()
	{
		// Takes back one second each second, and the fraction of a second that is left last.
		while (speedError > 0.0f) {
			yield return new WaitForSeconds (1); 
			float step = Mathf.Min (1, speedError);
			speedError -= step;
			// duration is lowered here before being passed on, and ChangeSpeedColumn stores the
			// same value again.
			ChangeSpeedColumn (duration -= step);
		}
	}

	//Random range for column. The higher the value, the more space between fallen objects 
	void RandomChange (int i)
	{
		randomRange = i;
	}

	void ReloadScene ()
	{
		CleanTweens ();
		StartCollumn ();
	}

	//Cleans column only in suspicious cases (see drone)
	void DeleteStuckItems ()
	{
		if (transform.childCount > 1) {
			// The first two children are left in place; every later child is handed to the cache,
			// and dragging is disabled first on those carrying a TrashItem.
			for (int i = 2; i < transform.childCount; i++) {
				if (transform.GetChild (i).GetComponent<TrashItem> () != null) {
					transform.GetChild (i).GetComponent<DragDropItem> ().enabled = false;
				}
				CacheManager.Instance.AddItem (transform.GetChild (i).gameObject);
			}
		}
	}

	//Resets tween after end of the game
	void CleanTweens ()
	{
		firstTween.enabled = false;
		secondTween.enabled = false;
		DestroyAllChild (FirstPart);
		DestroyAllChild (SecondPart);
		// Stopping the recovery and zeroing speedError lets the next error slow the column again
		// after a restart.
		if (returnSpeedRoutine != null) {
			StopCoroutine (returnSpeedRoutine);
			returnSpeedRoutine = null;
		}
		speedError = 0;
	}

	//Returns the object to the cash
	void CleanItemInRoot ()
	{
		// Only a TrashItem that sits as the third child of a root with exactly three children is
		// returned to the cache.
		if (transform.childCount == 3 && transform.GetChild (2).GetComponent<TrashItem> () != null) {
			CacheManager.Instance.AddItem (transform.GetChild (2).gameObject);
		}
	}
}
