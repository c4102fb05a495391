using UnityEngine;

/// <summary>
/// The player's hurt sounds, played on this object's AudioSource.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class OuchScript : MonoBehaviour
{
    [Header("Audio Clips")]
    public AudioClip OuchClip;
    public AudioClip DeathClip;

    public void PlayOuch() { Play(OuchClip); }

    public void PlayDeath() { Play(DeathClip); }

    void Play(AudioClip clip)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }
}
