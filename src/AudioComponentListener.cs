/// <summary>
/// Declares a delegate that reports an AudioComponent's creation or destruction.
/// </summary>
public enum AudioComponentEvent
{
    Create,
    Destroy
}

public delegate void AudioComponentListener(AudioComponent theComponent, AudioComponentEvent theEvent);
