/*
 * Loads an AudioClip from Resources by path and wraps it in a new Sound; a missing clip gives a
 * Sound whose clip is null.
 */
using UnityEngine;

public class ResourceManager {
	public static readonly ResourceManager Singleton = new ResourceManager();
	
	//Constructors
	public ResourceManager()
	{		
	}
	
	// Methods
	public Audio.Sound GetSound(string theId) 
	{		
		return new Audio.Sound( UnityEngine.Resources.Load(theId, typeof(AudioClip)) as AudioClip );
	}
}
