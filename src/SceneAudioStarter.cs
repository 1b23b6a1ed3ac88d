/*
 * Starts the scene's looping music, ambience and TV noise once at Start, and does nothing if no
 * AudioManager instance exists then.
 */
using UnityEngine;

public class SceneAudioStarter : MonoBehaviour
{
    public AudioClip musicClip;
    public AudioClip ambienceClip;
    public AudioClip tvNoiseClip;

    private void Start()
    {
        if (AudioManager.Instance == null)
        {
            return;
        }

        AudioManager.Instance.PlayMusic(musicClip, true);
        AudioManager.Instance.PlayAmbience(ambienceClip, true);
        AudioManager.Instance.PlayTVNoise(tvNoiseClip, true);
    }
}
