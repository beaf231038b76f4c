/*
 * Plays one looping music track at a time, each on a new "Music" GameObject that Stop destroys.
 * The static singleton subscribes to "OnOptionChanged" in its constructor so it follows the
 * MUSIC_MUTE setting. The actual source volume is the master volume, clamped to 0..1, times the
 * track's own volume, which is kept on an AudioComponent so later Volume changes can reapply it.
 */
using System;
using UnityEngine;

namespace Audio {
	public class MusicManager {
		
		public static readonly MusicManager Singleton = new MusicManager();
	
		// protected fields
		protected UnityEngine.GameObject mMusicObject  = null;
		protected bool                   mMute         = false;
		/// <summary>
		/// Read when the singleton is built, so GameSettings.Instance must already be usable then.
		/// </summary>
		protected float                  mVolume       = GameSettings.Instance.defaultMusicVolume;
	
		// Constructors
		protected MusicManager() {
            Messenger.AddListener<GameSettings.Options, object>("OnOptionChanged", OnMuteChanged);
            Mute = GameSettings.Instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE);
		}
	 
		// Methods
	    protected void OnAudioComponentEvent( AudioComponent theComponent, AudioComponentEvent theEvent) {
	        if (theEvent == AudioComponentEvent.Destroy)
	        {
	            // On destruction the handler unsubscribes itself from the component's delegate.
	            theComponent.Listner -= OnAudioComponentEvent;
	        }
	    }

		private void OnMuteChanged(GameSettings.Options optionName, object newValue) {
			if (optionName == GameSettings.Options.MUSIC_MUTE) {
				Mute = (bool)newValue;
			}
		}
	
		public bool Play(string theId) {
			Sound theValue = ResourceManager.Singleton.GetSound(theId);
			return Play (theValue);
		}
		
		public bool Play(Sound sound) {
			if (sound == null) {
				return false;
			}
			
			// Stopping first destroys any previous music object, so at most one exists.
			Stop();
	
			mMusicObject = new UnityEngine.GameObject("Music");
			mMusicObject.transform.position = UnityEngine.Vector3.zero;
			mMusicObject.AddComponent<UnityEngine.AudioSource>();	
			AudioComponent theAudioComponent = mMusicObject.AddComponent<AudioComponent>();
			theAudioComponent.Listner += new AudioComponentListener(OnAudioComponentEvent);
			theAudioComponent.BaseVolume = sound.Volume;
			mMusicObject.audio.playOnAwake = false;
			mMusicObject.audio.clip        = sound;
			// Example: master 0.5 and sound volume 0.8 give 0.4.
			mMusicObject.audio.volume      = mVolume * sound.Volume;
			mMusicObject.audio.loop        = true;
			
			mMusicObject.audio.Play();
			// Mute is applied after Play; a muted source still counts as playing, so IsPlaying
			// stays true.
			mMusicObject.audio.mute = mMute;		
			
			return true;
		}
		
		public bool Stop() {
			if(mMusicObject == null) {
				return false;
			} 
			
			if(( mMusicObject.audio != null) && ( mMusicObject.audio.isPlaying)) {
				mMusicObject.audio.Stop();
			}
			
			UnityEngine.GameObject.Destroy(mMusicObject);
			mMusicObject = null;
			
			return true;
		}
		
		// Accessors and Mutators
		public bool IsPlaying {
			get{ return (mMusicObject != null) && ( mMusicObject.audio.isPlaying); }
		}
	
		public bool Mute {
			get { return mMute; }
			set { 
				mMute = value;
				// With nothing playing only the flag is stored, and the next Play applies it.
				if(IsPlaying)
					mMusicObject.audio.mute = value;
			}
		}
		
		public float Volume {
			get { return mVolume; }
			set { 
				// Clamped to 0..1: 1.5 becomes 1 and -0.2 becomes 0.
				mVolume = Math.Max(Math.Min(1, value), 0);
				if(IsPlaying) {
					AudioComponent audioComponent = mMusicObject.GetComponent<AudioComponent>();
					if(audioComponent != null)
					{
						mMusicObject.audio.volume = mVolume * audioComponent.BaseVolume;
					}
					else
					{
						mMusicObject.audio.volume = mVolume;
					}
				}
			}
		}
				
    	public AudioClip PlayingClip()
    	{
            if( mMusicObject != null )
			    return mMusicObject.audio.clip;
        	return null;
    	}
	}
}
