using UnityEngine;

/// <summary>
/// Plays the scene's sounds: one-shot effects on effectSource, one looping sound on loopSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource effectSource;
    public AudioSource loopSource;

    [Header("Common Clips")]
    public AudioClip buttonClick;
    public AudioClip hitPSEffect;
    public AudioClip[] arrayOfCheerUps = new AudioClip[0];

    void Awake()
    {
        instance = this;
    }

    public void PlayEffect(AudioClip clip)
    {
        effectSource.PlayOneShot(clip);
    }

    public void PlayLoop(AudioClip clip)
    {
        loopSource.clip = clip;
        loopSource.loop = true;
        loopSource.Play();
    }

    public void StopLoop()
    {
        loopSource.Stop();
    }
}
