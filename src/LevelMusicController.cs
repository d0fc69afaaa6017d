/*
 * Plays level music and sound effects through two AudioSources: one for music and one for
 * overlapping one-shot effects. InitMusic picks the music clip by the current level id and starts
 * it with a fade-in when music is enabled. PlayBackgroundMusic and StopBackgroundMusic fade the
 * volume with LeanTween tweens attached to this GameObject, so each one cancels the other's
 * pending tween. Every effect method first checks the sounds setting in GameData. It then plays a
 * clip, often picked at random from its variants and scaled by a random factor from SoundVolume.
 */
using System;
using UnityEngine;

public class LevelMusicController : MonoBehaviour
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

    [Space(5)]
    public AudioClip gpLoop1;
    public AudioClip gpLoop2;
    public AudioClip gpLoop3;
    public AudioClip gpLoop4;

    [Space(5)]
    public AudioClip zombieRoar1;
    public AudioClip zombieRoar2;
    public AudioClip zombieDeath1;
    public AudioClip zombieDeath2;
    public AudioClip zombieSplat;

    [Space(5)]
    public AudioClip shot1;
    public AudioClip shot2;

    [Space(5)]
    public AudioClip explosion;

    [Space(5)]
    public AudioClip crateBreak1;
    public AudioClip crateBreak2;
    public AudioClip crateBreak3;

    [Space(5)]
    public AudioClip coin1;
    public AudioClip coin2;
    #endregion Audio clips

    /// <summary>
    /// Level ids 1 to 4 map to gpLoop1 to gpLoop4, and any other id keeps the clip already on the
    /// source. The volume is set to zero so the fade in PlayBackgroundMusic starts from silence.
    /// When music is disabled the source is neither played nor unmuted.
    /// </summary>
    public void InitMusic()
    {       
        if (GameData.GetActualLevelId() == 1)
        {
            musicSource.clip = gpLoop1;
        }
        else if (GameData.GetActualLevelId() == 2)
        {
            musicSource.clip = gpLoop2;
        }
        else if (GameData.GetActualLevelId() == 3)
        {
            musicSource.clip = gpLoop3;
        }
        else if (GameData.GetActualLevelId() == 4)
        {
            musicSource.clip = gpLoop4;
        }
        musicSource.volume = 0.0f;

        if (GameData.IsMusicEnabled())
        {
            PlayBackgroundMusic();
        }
    }

    public void PlayBackgroundMusic()
    {
        // LeanTween.cancel(gameObject) drops every tween on this object. Without it, a fade-out
        // still running could reach its completion callback and stop the music that was just
        // restarted.
        if (LeanTween.isTweening(gameObject))
        {
            LeanTween.cancel(gameObject);
        }

        musicSource.Play();

        // Fades from the current volume, not from zero, up to 0.7 over 0.6 s. For example, if a
        // fade-out is interrupted at 0.3, the music climbs back from 0.3.
        LeanTween.value(gameObject, musicSource.volume, 0.7f, 0.6f).setOnUpdate((float volume) =>
        {
            musicSource.volume = volume;
        });
    }

    public void StopBackgroundMusic()
    {
        // With music disabled the source is left untouched, so nothing is faded or stopped.
        if (!GameData.IsMusicEnabled())
        {
            return;
        }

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

    public void PlayShotSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        // The integer Range excludes its maximum, so the values run 0 to 98. Values below 50 pick
        // shot1, which is 50 of the 99 possible values.
        if (UnityEngine.Random.Range(0, 99) < 50)
        {
            // SoundVolume gives 0.8 to 1.3, so shots play at a volume scale of 0.9 to 1.4.
            soundSource.PlayOneShot(shot1, SoundVolume() + 0.1f);
        }
        else
        {
            soundSource.PlayOneShot(shot2, SoundVolume() + 0.1f);
        }
    }

    public void PlayZombieDeathSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        if (UnityEngine.Random.Range(0, 99) < 50)
        {
            soundSource.PlayOneShot(zombieDeath1, SoundVolume());
        }
        else
        {
            soundSource.PlayOneShot(zombieDeath2, SoundVolume());
        }
    }

    public void PlayZombieRoarSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        if (UnityEngine.Random.Range(0, 99) < 50)
        {
            // Roars use a fixed scale of 0.25 and skip the random SoundVolume factor.
            soundSource.PlayOneShot(zombieRoar1, 0.25f);
        }
        else
        {
            soundSource.PlayOneShot(zombieRoar2, 0.25f);
        }
    }

    public void PlayZombieSplatSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        soundSource.PlayOneShot(zombieSplat, SoundVolume() + 0.1f);        
    }

    public void PlayExplosionSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        // A scale of 2.8 to 3.3, well above the other effects.
        soundSource.PlayOneShot(explosion, SoundVolume() + 2.0f);
    }

    public void PlayCrateBreakSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        // rnd runs 0 to 98: values 0 to 32 play crateBreak1, 33 to 65 play crateBreak2, and 66 to
        // 98 play crateBreak3, each at a scale of 0.7 to 1.2.
        int rnd = UnityEngine.Random.Range(0, 99);
        if (rnd < 33)
        {
            soundSource.PlayOneShot(crateBreak1, SoundVolume() - 0.1f);
        }
        else if (rnd < 66)
        {
            soundSource.PlayOneShot(crateBreak2, SoundVolume() - 0.1f);
        }
        else if (rnd < 100)
        {
            soundSource.PlayOneShot(crateBreak3, SoundVolume() - 0.1f);
        }
    }

    public void PlayCoinSound()
    {
        if (!GameData.IsSoundsEnabled())
        {
            return;
        }

        if (UnityEngine.Random.Range(1, 100) <= 50)
        {
            soundSource.PlayOneShot(coin1);
        }
        else
        {
            soundSource.PlayOneShot(coin2);
        }
    }

    /// <summary>
    /// Applies the same pitch to both sources, so music and effects shift together.
    /// </summary>
    public void SetPitch(float pitch)
    {
        soundSource.pitch = pitch;
        musicSource.pitch = pitch;
    }

    /// <summary>
    /// The float overload of Random.Range includes both ends, 0.8 and 1.3.
    /// </summary>
    private float SoundVolume()
    {
        return UnityEngine.Random.Range(0.8f, 1.3f);
    }
}
