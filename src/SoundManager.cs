using UnityEngine;

/// <summary>
/// Plays the effect clip of a given name through the AudioSource beside it while sound is on.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioClip[] clips;
    private AudioSource audioSource;
    private static SoundManager instance;

    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public static void PlaySound(string name, float volume = 1f)
    {
        if (instance == null || Data.is_sound != 1)
        {
            return;
        }
        for (int i = 0; i < instance.clips.Length; i++)
        {
            if (instance.clips[i].name == name)
            {
                instance.audioSource.clip = instance.clips[i];
                instance.audioSource.volume = volume;
                instance.audioSource.Play();
                return;
            }
        }
    }
}
