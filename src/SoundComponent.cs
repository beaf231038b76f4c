/*
 * Plays a clip once the component wakes, through SoundManager. Repeat mode plays it once or as an
 * endless loop. Delay mode plays it again and again at random intervals using Invoke, optionally
 * swapping in a random clip each time.
 */
using System;
using UnityEngine;
using Audio;

// Фоновый звук
public enum TypeOfPlaying { Repeat,Delay}
public class SoundComponent : MonoBehaviour
{
    public AudioClip sound;
    public bool loop = false;
    public TypeOfPlaying typePlaying;
    public float minDelay = 0f;
    public float maxDelay = 1f;
    public float volume = 1f;
    public bool playEffectWithSound;
    private global::Audio.Sound _sound;
    public int countOfSounds;
    public AudioClip[] soundsForRandomPlay;
    private GameObject loopSoundObj;
    public bool autoDestroySound;


    void Awake()
    {
        // Without a main clip nothing is set up, in either mode.
        if (sound == null) return;
        _sound = new global::Audio.Sound(sound);
        _sound.Volume = volume;
        if (typePlaying == TypeOfPlaying.Repeat)
        {
            if (loop)
            {
                _sound.Loop = true;
                // The looping object is kept in loopSoundObj because SoundManager does not destroy
                // it.
                loopSoundObj = SoundManager.Singleton.PlaySound(_sound, sound.length,false);
            }
            else
            {
                SoundManager.Singleton.PlaySound(_sound);
            }
        }
        else if (typePlaying == TypeOfPlaying.Delay)
        {
            // The first play waits a random time between minDelay and maxDelay seconds.
            Invoke("IM_PlayDelay", UnityEngine.Random.Range(minDelay, maxDelay));
        }
    }


    void IM_PlayLoop()
    {
        SoundManager.Singleton.PlaySound(_sound);
        Invoke("IM_PlayLoop", sound.length);
    }

    private void IM_PlayDelay()
    {
        // With a random list, each play replaces the sound, at the volume set in the inspector.
        if (soundsForRandomPlay.Length > 0)
        {
            _sound = new global::Audio.Sound(soundsForRandomPlay[UnityEngine.Random.Range(0, soundsForRandomPlay.Length)]);
            _sound.Volume = volume;
        }
        SoundManager.Singleton.PlaySound(_sound);
        // The wait is counted from this play's start and uses the main clip's length, e.g. 0–1 s
        // range with a 3 s clip gives 3–4 s between starts.
        float delayForNext = UnityEngine.Random.Range(minDelay, maxDelay) + sound.length;
        Invoke("IM_PlayDelay", delayForNext);
    }
	

}
