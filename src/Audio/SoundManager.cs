/*
 * Plays sound effects, each on its own "Sound" GameObject, and keeps their AudioSources in a list
 * so mute and volume changes reach the ones still alive. A source is added when it starts and
 * removed when its AudioComponent reports destruction. The static singleton follows the SOUND_MUTE
 * option through "OnOptionChanged" and mirrors mute to NGUITools.soundVolume. Most callers go
 * through PlaySound(Sound), which destroys the object after one clip length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Audio {
public class SoundManager {
   	// Singleton
	public static readonly SoundManager Singleton = new SoundManager();
	
	// protected members
   	protected bool                                mMute    = false;
	/// <summary>
	/// Live sources for SetMute and SetVolume; entries leave through the Destroy event of their
	/// AudioComponent.
	/// </summary>
	protected LinkedList<UnityEngine.AudioSource> mSources = new LinkedList<UnityEngine.AudioSource>();
	protected float                               mVolume  = 1.0f;
	
	// Constructors
	protected SoundManager()
	{
        Messenger.AddListener<GameSettings.Options, object>("OnOptionChanged", OnMuteChanged);
        // The Mute setter acts only on a change, and mMute starts false, so a false setting
        // changes nothing here.
        Mute = GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE);
	}

    private void OnMuteChanged(GameSettings.Options optionName, object newValue)
    {
        if (optionName == GameSettings.Options.SOUND_MUTE)
        {
            Mute = (bool)newValue;
        }
    }

	/* Methods */
	public void AddSource( UnityEngine.AudioSource theAudioSource ) {
		if( theAudioSource != null ) {
			mSources.AddLast( theAudioSource );
		}
	}

    /*******************************************************************/
    // protected
    /*******************************************************************/

    protected void OnAudioComponentEvent(AudioComponent theComponent, AudioComponentEvent theEvent)
    {
        if (theEvent == AudioComponentEvent.Destroy)
        {
            theComponent.Listner -= OnAudioComponentEvent;
            // Removal keeps later SetMute and SetVolume calls from touching the destroyed source.
            RemoveSource(theComponent.audio);
        }
    }

	/* Methods */
	public bool PlaySound( string theId ) {
		Sound sound = ResourceManager.Singleton.GetSound(theId);
		// Returns false when no clip can be loaded for the id.
		return ( PlaySound( sound ) != null ) ? true : false;
	}
    public GameObject PlaySound(Sound sound, float length)
    {
        return PlaySound(sound, length, true);
    }
	public GameObject PlaySound( Sound sound ) {
		if( sound.AudioClip != null ) {
			// The clip length is used as lifetime, so on this path even a looping sound is
			// destroyed after one playthrough.
			return PlaySound( sound, sound.AudioClip.length );			
		}
		return null;
	}
    public GameObject PlaySound(Sound sound, float length, bool needDestroy)
    {
        if (sound == null || sound.AudioClip == null)
        {
            return null;
        }
        GameObject theAudioPrefab = new GameObject("Sound");
        theAudioPrefab.transform.position = Vector3.zero;
        theAudioPrefab.AddComponent<AudioSource>();
        AudioComponent theAudioComponent = theAudioPrefab.AddComponent<AudioComponent>();
        theAudioComponent.Listner += new AudioComponentListener(OnAudioComponentEvent);
        theAudioComponent.BaseVolume = sound.Volume;
        theAudioPrefab.audio.playOnAwake = false;
        theAudioPrefab.audio.clip = sound;
        // Example: master 0.5 and sound volume 0.6 give 0.3.
        theAudioPrefab.audio.volume = mVolume * sound.Volume;
        theAudioPrefab.audio.loop = sound.Loop;
        theAudioPrefab.audio.Play();
        theAudioPrefab.audio.mute = mMute;
        // With needDestroy false, the caller owns the returned object, and its source stays in
        // mSources until that object is destroyed.
        if (needDestroy)
            GameObject.Destroy(theAudioPrefab, length);
        AddSource(theAudioPrefab.audio);
        return theAudioPrefab;   
    }
	public void RemoveSource( UnityEngine.AudioSource theAudioSource ) {
		if( theAudioSource != null ) {
			mSources.Remove( theAudioSource );
		}
	}
	
	public void SetMute( bool theMute ) {
		mMute = theMute;
		for( var iter = mSources.First; iter != null; iter = iter.Next ) {
			iter.Value.mute  = theMute;
		}
	}
	
	public void SetVolume( float volume ) {
		mVolume = volume;
		for( var iter = mSources.First; iter != null; iter = iter.Next ) {
			AudioComponent component = iter.Value.GetComponent<AudioComponent>();
			if(component != null)
			{
				// The base volume is reapplied, e.g. base 0.6 at volume 0.5 gives 0.3.
				iter.Value.volume = component.BaseVolume * volume;
			}
			else
			{
				iter.Value.volume = volume;
			}	
		}
	}
	
	/* Accessors and Mutators */
	public bool Mute {
		get { return mMute; }
		set {
			if( mMute != value ) {
                // Sets NGUITools.soundVolume to 0 while muted and to 1 otherwise, so NGUI's own
                // sounds follow.
                NGUITools.soundVolume = value ? 0 : 1;
				SetMute( value );
				
			}
		}
	}
	
	public float Volume {
		get { return mVolume; }
		set {
			// Clamped before the comparison, so setting 1.4 while already at 1 does nothing.
			float newVolume = Math.Max(Math.Min(1, value), 0);
			if( mVolume != newVolume ) {
				SetVolume( newVolume );
			}
		}
	}

    /// <summary>
    /// Empty; calling it through Singleton is enough to make sure the static instance and its
    /// subscription exist.
    /// </summary>
    public void Initialize()
    {
    }
}
}
