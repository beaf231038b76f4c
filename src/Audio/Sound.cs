/*
 * Wraps an AudioClip with a volume, loop flag and auto-upload flag, and converts implicitly to its
 * clip, which lets the audio managers assign a Sound straight to AudioSource.clip.
 */
using UnityEngine;
namespace Audio {
public class Sound {
    // Protected members
	protected AudioClip            mAudioClip;
	protected bool                 mAutoUpload;
	protected float                mVolume;
    protected bool                 mLoop;
	
	// Constructors
	public Sound() {
        mVolume = 1.0f;
        mLoop = false;
		Reset();
	}

    public Sound(AudioClip audioClip) {
        mVolume = 1.0f;
        mLoop = false;
        // Reset clears mAudioClip, so the clip must be set after it.
        Reset();
        mAudioClip = audioClip;
    }
	
	// Methods
	
	public Sound Clone() {
		return new Sound().Copy(this);
	}
	
	public Sound Copy(Sound sound) {
		// A null source resets this instance to defaults rather than failing; both paths return
		// this, which Clone relies on.
		if(sound == null) {
			Reset();
			return this;
		}
			
        mAudioClip  = sound.mAudioClip;
		mVolume     = sound.mVolume;
		mAutoUpload = sound.mAutoUpload;
        mLoop = sound.mLoop;
		return this;
	}
	
	public void Reset() {
		mAudioClip  = null;
		mVolume     = 1.0f;
		mAutoUpload = false;
        mLoop = false;
	}
	
	// Accessors and Mutators
	public AudioClip AudioClip
	{
		get { return mAudioClip; }
	}
	
	public bool AutoUpload
	{
		get { return mAutoUpload; }
		set { mAutoUpload = value; }
	}
	
	public bool IsValid 
	{
		get { return ( mAudioClip != null ); }
	}
	
	public float Volume 
	{
		get { return mVolume; }
		// Clamp01 keeps the value in 0..1, e.g. 1.3 is stored as 1.
		set { mVolume = Mathf.Clamp01(value); }
	}

    public bool Loop
    {
        get {return mLoop;}
        set{mLoop = value;}
    }

	public static implicit operator AudioClip(Sound sound)
    {
        // A null Sound converts to a null clip.
        return sound == null ? null : sound.mAudioClip;
    }
}
}
