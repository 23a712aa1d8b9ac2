/*
 * Wraps the AudioSource on its own object as a static instance: Awake stores the latest instance
 * and its source, and Play, Pause, Stop and IsPlay pass straight through to that source.
 */
using UnityEngine;

/// <summary>
/// Background music over the AudioSource on this object.
/// </summary>
public class BGMusic : MonoBehaviour
{
    public static BGMusic instance;
    private AudioSource audioSource;

    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void Play()
    {
        audioSource.Play();
    }

    public void Pause()
    {
        audioSource.Pause();
    }

    public void Stop()
    {
        audioSource.Stop();
    }

    public bool IsPlay()
    {
        return audioSource.isPlaying;
    }
}
