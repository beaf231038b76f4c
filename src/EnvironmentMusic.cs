/*
 * On the first LateUpdate where the static reset flag is set, picks a random clip from playList,
 * plays it through MusicManager and clears the flag; setting reset again picks a new track.
 */
using UnityEngine;

public class EnvironmentMusic : MonoBehaviour {
    public AudioClip[] playList;
    public static bool reset = true;
    
	void OnEnable(){
		
	}
	
	void ChooseSound()
	{
        if (playList != null && playList.Length > 0)
        {
            AudioClip audioClip = playList[Random.Range(0, playList.Length)];
            Audio.Sound sound = new Audio.Sound(audioClip);
            Audio.MusicManager.Singleton.Play(sound);      
        }
        
	}
	
	void LateUpdate(){
		if (reset){
			ChooseSound();
			reset = false;
		}
	}
}
