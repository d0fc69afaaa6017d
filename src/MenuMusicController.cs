/*
 * Plays menu music and menu sound effects through one music AudioSource and one one-shot effects
 * source. Start runs InitMusic, which fades in whatever clip is already set on the music source.
 * The fades use LeanTween tweens on this GameObject in the same way as the level controller.
 * Effect methods return early when sounds are disabled in GameData.
 */
using System;
using UnityEngine;

public class MenuMusicController : MonoBehaviour
{
    #region Audio sources
    [Space(15)]
    [Header("Audio sources")]
    [Space(5)]
    public AudioSource musicSource;
    public AudioSource soundSource;
    #endregion

    #region Audio clips
    [Space(15)]
    [Header("Audio clips")]
    [Space(5)]
    public AudioClip buttonClick;
    public AudioClip katching;
    public AudioClip drill;

    public AudioClip coin1;
    public AudioClip coin2;
    #endregion Audio clips

    void Start()
    {
        InitMusic();
    }

    public void InitMusic()
    {
        // Starting from zero volume makes PlayBackgroundMusic fade in from silence to 0.7.
        musicSource.volume = 0.0f;

        if (GameData.IsMusicEnabled())
        {
            PlayBackgroundMusic();
        }
    }

    public void PlayBackgroundMusic()
    {
        // Cancels any fade still running so an earlier fade-out cannot stop the music after it
        // restarts.
        if (LeanTween.isTweening(gameObject))
        {
            LeanTween.cancel(gameObject);
        }

        musicSource.Play();

        LeanTween.value(gameObject, musicSource.volume, 0.7f, 0.6f).setOnUpdate((float volume) =>
        {
            musicSource.volume = volume;
        });
    }

    public void StopBackgroundMusic()
    {
        // Unlike the level version, this runs even when music is disabled in GameData.
        if (LeanTween.isTweening(gameObject))
        {
            LeanTween.cancel(gameObject);
        }

        LeanTween.value(gameObject, musicSource.volume, 0.0f, 0.6f).setOnUpdate((float volume) =>
        {
            musicSource.volume = volume;
        }).setOnComplete(() =>
        {
            musicSource.Stop();
        });
    }

    public void PlayClickSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }
        soundSource.PlayOneShot(buttonClick);
    }

    public void PlayDrillSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }
        soundSource.PlayOneShot(drill);
    }

    public void PlayKatchingSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }
        soundSource.PlayOneShot(katching);
    }

    public void PlayCoinSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        // Range(1, 100) yields 1 to 99, so coin1 plays for 50 of the 99 values.
        if (UnityEngine.Random.Range(1, 100) <= 50)
        {
            soundSource.PlayOneShot(coin1);
        }
        else
        {
            soundSource.PlayOneShot(coin2);
        }
    }
}
