using UnityEngine;

/// <summary>
/// Plays the clips of one AudioSource by index.
/// </summary>
public class SoundEntity : MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] clips;

    public void Play(int num)
    {
        source.PlayOneShot(clips[num]);
    }

    public void PlayLoop(int num)
    {
        source.clip = clips[num];
        source.loop = true;
        source.Play();
    }

    public void StopPlay()
    {
        source.Stop();
    }
}
