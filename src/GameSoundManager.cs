/*
 * Maps inspector-set keys to Sound objects and plays them through SoundManager. One instance is
 * kept, and the "PurchaseComplete" message plays the "PurcaseComplete" key. A shared "bin" sound
 * is started and stopped by percent calls, counted in binItemOn.
 */
using System;
using UnityEngine;
using Audio;
using System.Collections.Generic;

public class GameSoundManager : MonoBehaviour {

    [Serializable]
    public class ListAudioClip
    {
        public string KeyCode;
        public AudioClip audioClip;
    }

	public List<ListAudioClip> newListd = new List<ListAudioClip>(0);
	Dictionary<string,global::Audio.Sound> sounds = new Dictionary<string, global::Audio.Sound>();
    /// <summary>
    /// Only its size is used, as a count of active requests for the bin sound.
    /// </summary>
    BetterList<int> binItemOn = new BetterList<int>();
    
    private GameObject binSoundFull = null;

    static GameSoundManager instance = null;

    void OnEnable()
    {
        Messenger.AddListener("PurchaseComplete", PlayPurcaseComplete);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("PurchaseComplete", PlayPurcaseComplete);
    }

    void PlayPurcaseComplete()
    {
        Instance.PlaySound("PurcaseComplete");
    }

    public static GameSoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                // An instance created here has an empty newListd, so it plays nothing.
                instance = new GameObject("GameSoundManager").AddComponent<GameSoundManager>();
            }
            return instance;
        }
    }

	void Awake(){
        // The first instance to wake wins, and later copies destroy themselves.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else 
        {
            instance = this;    
        }
	}

	void Start () {
		for (int i = 0; i < newListd.Count; i++) {
			// Dictionary.Add throws on a duplicate KeyCode, which stops the remaining entries from
			// loading.
			sounds.Add(newListd[i].KeyCode, new Sound(newListd[i].audioClip));
		}
		SoundManager.Singleton.Initialize();
	}
	
	public  void PlaySound(string audClip)
    {
        PlaySound(audClip,false);
	}

	protected void PlaySound(string audClip, bool isLoop){
		if (audClip != null && sounds.ContainsKey (audClip)) {
			Sound sound = sounds[audClip];
			// The stored Sound is shared, so this Loop value stays on it for later calls.
			sound.Loop = isLoop;		
			SoundManager.Singleton.PlaySound (sound);
		}
	}

    public void PlaySound(string audClip, bool isLoop, float percent)
    {
        // Trace: an idle call at 100 starts the sound (count 1), another 100 gives 2, 50 gives 1,
        // and a second 50 reaches 0 and destroys it; 0 stops it at once.
        if (binSoundFull == null && binItemOn.size == 0 && percent != 0f)
        {
            if (audClip != null && sounds.ContainsKey(audClip))
            {
                global::Audio.Sound sound = sounds[audClip];
                sound.Loop = isLoop;
                // Kept with needDestroy false, so only the 50 and 0 branches end it.
                binSoundFull = SoundManager.Singleton.PlaySound(sound, sound.AudioClip.length, false);
                binItemOn.Add(1);
            }

        }
        else if (percent == 100f)
        {
            binItemOn.Add(1);
        }
        else if (percent == 50f)
        {
            if (binItemOn.size != 0)
                binItemOn.RemoveAt(binItemOn.size - 1);
            if (binItemOn.size == 0)
            {
                if (binSoundFull != null)
                    Destroy(binSoundFull);
                binItemOn.Clear();

            }
        }
        else if (percent == 0f)
        {
            if (binSoundFull != null) Destroy(binSoundFull);
            binItemOn.Clear();
        }
    }
}
