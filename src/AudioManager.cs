/*
 * Routes each kind of sound to its own AudioSource. The Play, Start and Stop methods for music,
 * ambience, TV noise, contact noise, channel tuning, typing and bad TV all go through PlayOn and
 * StopOn. Short effects go through PlayOneShot on oneShotSource. The spirit and demon typing loops
 * share typingSource, so starting one replaces the other and StopTyping stops whichever is
 * playing.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds: one looping source per layer and one source for one-shots. The last
/// instance to wake becomes Instance. A null clip leaves that sound silent.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until an AudioManager has woken.
    /// </summary>
    public static AudioManager Instance;

    [Header("Sources")]
    public AudioSource musicSource;
    public AudioSource ambienceSource;
    public AudioSource tvNoiseSource;
    public AudioSource contactNoiseSource;
    public AudioSource channelTuneSource;
    /// <summary>
    /// Shared by both typing loops.
    /// </summary>
    public AudioSource typingSource;
    public AudioSource badTVSource;
    public AudioSource oneShotSource;

    [Header("Loops")]
    public AudioClip contactNoiseClip;
    public AudioClip channelTuneClip;
    public AudioClip spiritTypingClip;
    public AudioClip demonTypingClip;
    public AudioClip badTVClip;

    [Header("One-shots")]
    public AudioClip buttonClickClip;
    public AudioClip wrongContactClip;
    public AudioClip successContactClip;
    public AudioClip demonAppearClip;
    public AudioClip ritualPartPlacedClip;
    public AudioClip noSignalClip;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMusic(AudioClip clip, bool loop)
    {
        // The loop flag takes effect only when playback starts; passing a clip that is already
        // playing keeps its current loop setting.
        PlayOn(musicSource, clip, loop);
    }

    public void StopMusic()
    {
        StopOn(musicSource);
    }

    public void PlayAmbience(AudioClip clip, bool loop)
    {
        PlayOn(ambienceSource, clip, loop);
    }

    public void StopAmbience()
    {
        StopOn(ambienceSource);
    }

    public void PlayTVNoise(AudioClip clip, bool loop)
    {
        PlayOn(tvNoiseSource, clip, loop);
    }

    public void StopTVNoise()
    {
        StopOn(tvNoiseSource);
    }

    public void PlayContactNoise()
    {
        PlayOn(contactNoiseSource, contactNoiseClip, true);
    }

    public void StopContactNoise()
    {
        StopOn(contactNoiseSource);
    }

    public void StartChannelTune()
    {
        PlayOn(channelTuneSource, channelTuneClip, true);
    }

    public void StopChannelTune()
    {
        StopOn(channelTuneSource);
    }

    public void StartSpiritTypingLoop()
    {
        PlayOn(typingSource, spiritTypingClip, true);
    }

    public void StartDemonTypingLoop()
    {
        PlayOn(typingSource, demonTypingClip, true);
    }

    public void StopTyping()
    {
        StopOn(typingSource);
    }

    public void StartBadTV()
    {
        PlayOn(badTVSource, badTVClip, true);
    }

    public void StopBadTV()
    {
        StopOn(badTVSource);
    }

    public void PlayButtonClick()
    {
        PlayOneShot(buttonClickClip);
    }

    public void PlayWrongContact()
    {
        PlayOneShot(wrongContactClip);
    }

    public void PlaySuccessContact()
    {
        PlayOneShot(successContactClip);
    }

    public void PlayDemonAppear()
    {
        PlayOneShot(demonAppearClip);
    }

    public void PlayRitualPartPlaced()
    {
        PlayOneShot(ritualPartPlacedClip);
    }

    public void PlayNoSignal()
    {
        PlayOneShot(noSignalClip);
    }

    /// <summary>
    /// A clip already playing on the source goes on rather than restarting; another clip
    /// replaces it.
    /// </summary>
    void PlayOn(AudioSource source, AudioClip clip, bool loop)
    {
        if (source == null || clip == null)
        {
            return;
        }

        // Returns before loop is set, so a repeated call neither restarts the clip nor changes its
        // looping.
        if (source.clip == clip && source.isPlaying)
        {
            return;
        }

        // Stops before the clip is swapped, so the old clip stops under its own name.
        source.Stop();
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    void StopOn(AudioSource source)
    {
        if (source != null)
        {
            source.Stop();
        }
    }

    void PlayOneShot(AudioClip clip)
    {
        if (oneShotSource != null && clip != null)
        {
            // PlayOneShot leaves the source's clip and loop untouched, so one-shots don't disturb
            // a looping clip there.
            oneShotSource.PlayOneShot(clip);
        }
    }
}
