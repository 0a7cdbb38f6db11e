/*
 * Loads every clip in Clips into a dictionary keyed by lowercased name on Awake and restores the
 * saved sound and music volumes from PlayerPrefs. It then plays clips by name through three kinds
 * of AudioSource: a pool of short effect sources, a pool of looping long-effect sources, and one
 * background music source. The two volume fields are shared state that the effect methods check
 * before playing, and the setters write them to PlayerPrefs at once. Play picks an idle effect
 * source or takes over a busy one, and PlayClip chooses one-shot or looping playback, starting a
 * coroutine that stops counted loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

    private static AudioManager _Instance;
    public static AudioManager Instance { get { return _Instance; } }

    public AudioClip[] Clips;

    /// <summary>
    /// Keys are clip names in lower case, and every lookup here lowercases its argument first, so
    /// names match case-insensitively.
    /// </summary>
    public Dictionary<string, AudioClip> dic = new Dictionary<string, AudioClip>();

    public AudioSource[] Effects;
    public AudioSource[] LongEffects;
    public AudioSource BgMusic;

    private float soundVolume = 1;
    private float musicVolume = 1;

    /// <summary>
    /// The static instance is assigned when the component object is constructed and is not
    /// reassigned in Awake, so Instance returns whichever AudioManager was constructed last.
    /// </summary>
    public AudioManager()
    {
        _Instance = this;
    }

	void Awake () {
        foreach (AudioClip c in Clips)
        {
            // Dictionary.Add throws if two clips share a name once lowercased.
            dic.Add(c.name.ToLower(), c);
        }

        soundVolume = PlayerPrefs.GetFloat("SOUND_VOLUME", 1);
        musicVolume = PlayerPrefs.GetFloat("MUSIC_VOLUME", 1);
        // A music volume at or below 0.01 counts as muted at startup, while SetMusicVolume stops
        // the music only for exactly zero.
        if (musicVolume <= 0.01)
        {
            BgMusic.volume = 0;
            BgMusic.Stop();
        }
        else
        {
            BgMusic.volume = musicVolume;
            BgMusic.Play();
        }
	}

    public void StopMusic()
    {
        BgMusic.Stop();
    }

    public void PlayMusic()
    {
        BgMusic.Play();
    }

    public void PlayMusic(string name)
    {
        // Unknown names are ignored, so the current music clip keeps playing.
        if (dic.ContainsKey(name.ToLower()))
        {
            BgMusic.clip = dic[name.ToLower()];
            BgMusic.Play();
        }
    }

    public float GetSoundVolume()
    {
        return soundVolume;
    }

    public float GetMusicVolume()
    {
        return musicVolume;
    }

    public void SetSoundVolume(float value)
    {
        PlayerPrefs.SetFloat("SOUND_VOLUME", value);
        soundVolume = value;
    }

    public void SetMusicVolume(float value)
    {
        PlayerPrefs.SetFloat("MUSIC_VOLUME", value);
        musicVolume = value;
        // Only exactly zero stops the music; a value such as 0.005 sets that volume and keeps
        // playing.
        if (musicVolume == 0)
        {
            BgMusic.Stop();
        }
        else
        {
            BgMusic.volume = musicVolume;
            BgMusic.Play();
        }
    }

    public void PlayLongEffect(string name)
    {
        // This check skips only an exact zero, while Play and PlayClip skip anything below 0.01.
        if (soundVolume == 0) return;
        name = name.ToLower();
        // The first idle long-effect source gets the clip as a loop.
        for (int i = 0; i < LongEffects.Length; i++)
        {
            if (!LongEffects[i].isPlaying)
            {
                LongEffects[i].clip = dic[name];
                LongEffects[i].loop = true;
                LongEffects[i].volume = soundVolume;
                LongEffects[i].Play();
                return;
            }
        }

        // When every long-effect source is busy, source 0 is taken over and its current loop is
        // cut off.
        LongEffects[0].clip = dic[name];
        LongEffects[0].loop = true;
        LongEffects[0].volume = soundVolume;
        LongEffects[0].Play();
    }

    public void StopLongEffect(string name)
    {
        for (int i = 0; i < LongEffects.Length; i++)
        {
            // Every long-effect source that is playing a clip with this name, in any case, is
            // stopped.
            if (LongEffects[i].isPlaying && LongEffects[i].clip.name.ToLower() == name.ToLower())
            {
                LongEffects[i].Stop();
            }
        }
    }

    /// <summary>
    /// Play a sound if exist. loop 1 for play one time
    /// loop = 0 for ignore this sound if sound is playing
    /// loop > 1 for play loop times.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="loop"></param>
    public void Play(string name, int loop = 1)
    {
        if (soundVolume < 0.01f) return;
        name = name.ToLower();
        if (!dic.ContainsKey(name)) return;
        for (int i = 0; i < Effects.Length; i++)
        {
            if (!Effects[i].isPlaying)
            {
                PlayClip(Effects[i], name, loop);
                return;
            }
        }

        // When every effect source is busy, a positive loop count takes the first source, and zero
        // or a negative count takes the last one.
        PlayClip(loop > 0 ? Effects[0] : Effects[Effects.Length - 1], name, loop);
    }

    public void StopPlay(string name)
    {
        for (int i = 0; i < Effects.Length; i++)
        {
            // The clip null check covers sources that were played only through PlayOneShot or
            // cleared by StopAudioEffect.
            if (Effects[i].isPlaying && Effects[i].clip != null && Effects[i].clip.name.ToLower() == name.ToLower())
            {
                Effects[i].Stop();
            }
        }
    }

    /// <summary>
    /// Play sound clip with AudioSource, play once if clip is single, play in loop if done.
    /// </summary>
    /// <param name="source">source</param>
    /// <param name="clipName">name of clip</param>
    /// <param name="loop">set -1 for play in a loop, 1 for play once, n for play n loops</param>
    public void PlayClip(AudioSource source, string clipName, int loop)
    {
        if (soundVolume < 0.01f) return;
        clipName = clipName.ToLower();
        if (!dic.ContainsKey(clipName)) return;
        source.volume = soundVolume;
        // Counts 0 and 1 play once through PlayOneShot, which leaves source.clip unchanged. Counts
        // above 1 and negative counts assign the clip and play it as a loop.
        if (loop <= 1 && loop >= 0)
        {
            source.loop = false;
            source.PlayOneShot(dic[clipName]);
        }
        else
        {
            source.loop = true;
            source.clip = dic[clipName];
            source.Play();
            // Only positive counts get a stop timer; a negative count loops until StopPlay. For
            // example, a 1.5 s clip with loop 3 is scheduled to stop after 4.5 s.
            if (loop > 0)
            {
                StartCoroutine(StopAudioEffect(source, source.clip.length * loop));
            }
        }
    }

    /// <summary>
    /// The wait counts down in 0.2 s steps, so the stop lands on the first whole step at or past
    /// the time. With 4.5 s, the loop runs 23 steps, which is about 4.6 s.
    /// </summary>
    IEnumerator StopAudioEffect(AudioSource source, float time)
    {
        while (time > 0)
        {
            time -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }
        source.Stop();
        // The clip is cleared after stopping, so StopPlay no longer matches this source by name.
        source.clip = null;
    }
}
