/*
 * Plays background music and short effects loaded from Resources under Artwork/Sound. One looping
 * AudioSource serves the background. Effects share a pool of AudioSources on the same object, and
 * each name keeps its source until another name reuses that source while it is idle. Static
 * wrappers do nothing before Awake or after OnDestroy, and the saved sound setting gates only the
 * start of playback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{

    private static SoundManager _ins;

    public static SoundManager ins
    {
        get
        {
            return _ins;
        }
    }

    void Awake()
    {
        _ins = this;
        bgAS = gameObject.AddComponent<AudioSource>();
        bgAS.clip = _LoadClip("bg");
        bgAS.loop = true;
        bgAS.volume = bgVolume;
        // When sound is disabled, the background clip is assigned but not started; PlayBg can
        // start it later.
        if (!SaveLoadManager.soundEnabled()) return;
        bgAS.Play();
    }

    class SoundInfo
    {
        public string name;
        public AudioSource audio;
        /// <summary>
        /// RecoverySound restores each effect source to this value, which this class never changes
        /// from 1.
        /// </summary>
        public float volume = 1;
    }

    List<SoundInfo> sounds = new List<SoundInfo>();

    float bgVolume = 0.3f;
    AudioSource bgAS;

    /// <summary>
    /// Walks backward so RemoveAt does not skip entries. It prunes destroyed sources, which Unity
    /// reports as null, and returns the entry already holding this name.
    /// </summary>
    SoundInfo _GetOldSound(string name)
    {
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            if (sounds[i].audio == null)
            {
                sounds.RemoveAt(i);
                continue;
            }
            if (sounds[i].name.CompareTo(name) == 0)
            {
                return sounds[i];
            }
        }
        return null;
    }

    SoundInfo _GetSoundInfo(string name)
    {
        SoundInfo sound = _GetOldSound(name);
        if (sound != null) return sound;
        AudioClip clip = _LoadClip(name);
        // When no entry has the name, the backward walk leaves sound on the lowest-index idle
        // source. That source is then renamed and given the new clip.
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            if (sounds[i].audio == null)
            {
                sounds.RemoveAt(i);
                continue;
            }
            if (!sounds[i].audio.isPlaying)
            {
                sound = sounds[i];
            }
        }
        // If every source is busy, a new AudioSource is added, so the pool grows with the number
        // of effects playing at once.
        if (sound == null)
        {
            sound = new SoundInfo();
            sound.audio = gameObject.AddComponent<AudioSource>();
            sounds.Add(sound);
        }
        sound.name = name;
        sound.audio.clip = clip;
        return sound;
    }

    public void _PlaySound(string name, bool isLoop)
    {
        if (!SaveLoadManager.soundEnabled()) return;
        SoundInfo sound = _GetSoundInfo(name);
        sound.audio.loop = isLoop;
        // Replaying a name restarts its single source from the beginning, so the same effect never
        // overlaps itself.
        if (sound.audio.isPlaying)
        {
            sound.audio.Stop();
        }
        sound.audio.Play();
    }

    public void _StopSound(string name)
    {
        SoundInfo sound = _GetOldSound(name);
        if (sound != null)
        {
            // Pauses rather than stops; the entry becomes idle and can be reused by another name.
            sound.audio.Pause();
        }
    }

    AudioClip _LoadClip(string name)
    {
        return Resources.Load<AudioClip>(string.Format("Artwork/Sound/{0}", name));
    }

    public static void PlayClickSound()
    {
        if (_ins != null)
        {
            _ins._PlaySound("dianji", false);
        }
    }

    public static void PlayBackSound()
    {
        if (_ins != null)
        {
            _ins._PlaySound("back", false);
        }
    }

    public static void PlaySound(string name, bool isLoop = false)
    {
        if (_ins != null)
        {
            _ins._PlaySound(name, isLoop);
        }
    }

    public static void StopSound(string name)
    {
        if (_ins != null)
        {
            _ins._StopSound(name);
        }
    }

    public static void StopBg()
    {
        if (_ins != null)
        {
            if (_ins.bgAS != null)
                _ins.bgAS.Pause();
        }
    }

    public static void PlayBg()
    {
        if (_ins != null)
        {
            if (_ins.bgAS != null)
                _ins.bgAS.Play();
        }
    }

    public static void MuteSound()
    {
        if (_ins != null)
        {
            // Only sets volumes to 0. Sources keep playing, and RecoverySound puts the stored
            // volumes back.
            _ins.bgAS.volume = 0;
            for (int i = 0; i < _ins.sounds.Count; i++)
            {
                if (_ins.sounds[i].audio != null)
                    _ins.sounds[i].audio.volume = 0;
            }
        }
    }

    public static void RecoverySound()
    {
        if (_ins != null)
        {
            _ins.bgAS.volume = _ins.bgVolume;
            for (int i = 0; i < _ins.sounds.Count; i++)
            {
                if (_ins.sounds[i].audio != null)
                    _ins.sounds[i].audio.volume = _ins.sounds[i].volume;
            }
        }
    }

    void OnDestroy()
    {
        _ins = null;
    }

}
