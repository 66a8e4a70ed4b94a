/*
 * Plays background music and one-shot effect clips through two AudioSources, kept as a single
 * instance that persists across scene loads. Music is started and stopped directly, while effects
 * are muted on their source and also gated by a flag that is checked before each one-shot play.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    public static AudioManager Instance;

    public AudioSource musicAsrc;
    public AudioSource effectsAsrc;

    public AudioClip clickSound;
    public AudioClip puzzleSelectedSound;
    public AudioClip puzzleInPlaceSound;
    public AudioClip puzzleDoneSound;
    public AudioClip timerTick;
    public AudioClip wheelSnap;

    /// <summary>
    /// False until EnableEffects runs, so no effect plays before that call.
    /// </summary>
    bool effectsEnabled;

    void Awake()
    {
        // A later copy destroys its own GameObject, so the first instance is kept.
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    public void MuteAudio()
    {
        // Stop rewinds the music, so EnableAudio restarts the clip from its beginning.
        musicAsrc.Stop();
    }

    public void EnableAudio()
    {
        musicAsrc.Play();
    }

    public void MuteEffects()
    {
        effectsAsrc.mute = true;
        effectsEnabled = false;
    }

    public void EnableEffects()
    {
        effectsAsrc.mute = false;
        effectsEnabled = true;
    }

    public void PlayClickAudio()
    {
        if(effectsEnabled)
        effectsAsrc.PlayOneShot(clickSound);
    }

    public void PlayPuzzleSelectedSound()
    {
        if (effectsEnabled)
            effectsAsrc.PlayOneShot(puzzleSelectedSound);
    }

    public void PlayPuzzleInPlaceSound()
    {
        if (effectsEnabled)
            effectsAsrc.PlayOneShot(puzzleInPlaceSound);
    }

    public void PlayPuzzleDonneSound()
    {
        if (effectsEnabled)
            effectsAsrc.PlayOneShot(puzzleDoneSound);
    }

    public void PlayTimerTickSound()
    {
        if (effectsEnabled)
            effectsAsrc.PlayOneShot(timerTick);
    }

    public void PlayWheelSnapSound()
    {
        if (effectsEnabled)
            effectsAsrc.PlayOneShot(wheelSnap);
    }
}
