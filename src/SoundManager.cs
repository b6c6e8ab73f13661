/*
 * Plays background music, one-shot effects and looping effects from Resources/Sound through
 * serialized AudioSources. Two on/off settings persisted in PlayerPrefs gate playback, and a
 * missing setting counts as enabled. Looping effects share a fixed list of sources: a name is
 * started on at most one source, and its clip name is how that source is found again to stop it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private const string m_saveSoundBgm = "config_sound_bgm";
    private const string m_saveSoundEffect = "config_sound_effect";

    [SerializeField]
    private AudioSource m_bgmAudioSource;

    [SerializeField]
    private AudioSource m_oneShotAudioSource;
    private string m_oldOneShotName;

    [SerializeField]
    private List<AudioSource> m_loopEffectAudioSourceList = new List<AudioSource>();

    public void Awake()
    {
        // Writes the stored settings back through their setters so the BGM source starts or stops,
        // and effects stop, to match what was persisted.
        EnableBGM = EnableBGM;
        EnableEffect = EnableEffect;
    }

    public void PlayOneShot(string fileName = "button")
    {
        if (!EnableEffect)
        {
            return;
        }

        // Recorded so IsPlayOneShot can tell which clip was requested last; the clip is loaded
        // from Resources on every call.
        m_oldOneShotName = fileName;
        var clip = (AudioClip)Resources.Load("Sound/" + fileName);
        m_oneShotAudioSource.PlayOneShot(clip);
    }

    public bool IsPlayOneShot(string fileName)
    {
        // The one-shot source is shared, so isPlaying is true while any one-shot sounds; the name
        // check narrows that to the last one requested.
        if(m_oneShotAudioSource.isPlaying && m_oldOneShotName == fileName)
        {
            return true;
        }

        return false;
    }

    public void PlayLoopEffect(string fileName)
    {
        if (!EnableEffect)
        {
            return;
        }

        bool check = false;
        for (var i = 0; i < m_loopEffectAudioSourceList.Count; i++)
        {
            // A source still holding this clip, whether playing or not, blocks a second start;
            // StopLoopEffect clears the clip to release it.
            if (m_loopEffectAudioSourceList[i].clip != null && m_loopEffectAudioSourceList[i].clip.name == fileName)
            {
                check = true;
                break;
            }
        }

        if(!check)
        {
            for (var i = 0; i < m_loopEffectAudioSourceList.Count; i++)
            {
                // The first idle source takes the clip; when every source is busy the request is
                // dropped.
                if (!m_loopEffectAudioSourceList[i].isPlaying)
                {
                    var clip = (AudioClip)Resources.Load("Sound/" + fileName);
                    m_loopEffectAudioSourceList[i].clip = clip;
                    m_loopEffectAudioSourceList[i].Play();
                    break;
                }
            }
        }
    }

    public void StopLoopEffect(string fileName)
    {
        for (var i = 0; i < m_loopEffectAudioSourceList.Count; i++)
        {
            if (m_loopEffectAudioSourceList[i].clip != null && m_loopEffectAudioSourceList[i].clip.name == fileName)
            {
                m_loopEffectAudioSourceList[i].Stop();
                m_loopEffectAudioSourceList[i].clip = null;
                break;
            }
        }
    }

    public void StopAllEffect()
    {
        for (var i = 0; i < m_loopEffectAudioSourceList.Count; i++)
        {
            m_loopEffectAudioSourceList[i].Stop();
            m_loopEffectAudioSourceList[i].clip = null;
        }
        // Also stops the one-shot source but leaves BGM alone.
        m_oneShotAudioSource.Stop();
    }


    public void PlayBGM(string fileName)
    {
        // Reloads the clip only when the name differs or no clip is set, and assigns it even while
        // BGM is disabled, so enabling BGM later plays it.
        if (m_bgmAudioSource.clip != null && m_bgmAudioSource.clip.name != fileName || m_bgmAudioSource.clip == null)
        {
            var clip = (AudioClip)Resources.Load("Sound/" + fileName);
            m_bgmAudioSource.clip = clip;
        }

        if(EnableBGM)
        {
            if (!m_bgmAudioSource.isPlaying)
            {
                m_bgmAudioSource.Play();
            }
        }        
    }

    public void StopBGM()
    {
        m_bgmAudioSource.Stop();
    }

    public bool EnableBGM
    {
        get
        {
            // A missing key defaults to 1, and any nonzero stored value counts as enabled.
            var sound = PlayerPrefs.GetInt(m_saveSoundBgm, 1);
            if (sound == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        set
        {
            if (!value)
            {
                PlayerPrefs.SetInt(m_saveSoundBgm, 0);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetInt(m_saveSoundBgm, 1);
                PlayerPrefs.Save();
            }

            // After saving, the source is started or stopped to match; Play restarts the track if
            // it was already playing.
            var sound = PlayerPrefs.GetInt(m_saveSoundBgm, 1);
            if (sound == 1)
            {
                m_bgmAudioSource.Play();
            }
            else
            {
                m_bgmAudioSource.Stop();
            }
        }
    }

    public bool EnableEffect
    {
        get
        {
            var sound = PlayerPrefs.GetInt(m_saveSoundEffect, 1);
            if (sound == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        set
        {
            // Disabling stops every effect at once, while enabling only saves the flag and resumes
            // nothing.
            if (!value)
            {
                PlayerPrefs.SetInt(m_saveSoundEffect, 0);
                PlayerPrefs.Save();

                StopAllEffect();
            }
            else
            {
                PlayerPrefs.SetInt(m_saveSoundEffect, 1);
                PlayerPrefs.Save();
            }
        }
    }
}
