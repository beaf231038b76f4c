/*
 * Sits beside an AudioSource and reports its creation and destruction to a single listener
 * delegate. It also holds the base volume that the managers multiply by their master volume.
 */
using UnityEngine;
using System;

public class AudioComponent : MonoBehaviour {
    protected AudioComponentListener mListener = null;
    protected float mBaseVolume = 1.0f;
    protected string mResourceId = string.Empty;

    /*****************************************************************************
    * Functions in MonoBehaviour Scope
    */

    void Awake()
    {
        if (audio != null && mListener != null)
        {
            // Awake runs inside AddComponent, before the managers attach their listener, so on
            // their path no Create event is sent.
            mListener(this, AudioComponentEvent.Create);
        }
    }

    void OnDestroy()
    {
        // Only reported while an AudioSource is still present.
        if (audio != null && mListener != null)
        {
            mListener(this, AudioComponentEvent.Destroy);
        }
    }


    /*****************************************************************************
     * Accessors and Mutators
     */

    public float BaseVolume
    {
        get { return mBaseVolume; }
        // Clamped to 0..1.
        set { mBaseVolume = Math.Max(Math.Min(1, value), 0); }
    }

    public AudioComponentListener Listner
    {
        get { return mListener; }
        set { mListener = value; }
    }

    public string ResourceId
    {
        get { return mResourceId; }
        set { mResourceId = value; }
    }
}
