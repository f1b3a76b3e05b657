/*
 * Plays background music and pooled sound effects from a persistent object created on first use.
 * Init must run before MusicOn or PlayBGM, because they use the BGM source it creates, and it also
 * applies the saved music and effect switches. Effects are pooled per enum key: a play call reuses
 * an idle source for that key or adds a new child source. The pools last until ClearEffect
 * destroys them. Paths come from SoundResource, and an empty path plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundInstance : MonoBehaviour
{
    public static SoundInstance s_instance = null;

    /// <summary>
    /// On first access, creates a GameObject named Sound with this component and marks it to
    /// survive scene loads.
    /// </summary>
    public static SoundInstance Instance
    {
        get
        {
            if (null == s_instance)
            {
                var go = new GameObject("Sound");
                GameObject.DontDestroyOnLoad(go);
                s_instance = go.AddComponent<SoundInstance>();
            }
            return s_instance;
        }
    }



    private AudioSource m_bgmAudio = null;
    private bool m_MusicOn = true;
    private bool m_EffectOn = true;

    private Dictionary<BigmapEffect, List<AudioSource>> m_bigmapEffects = new Dictionary<BigmapEffect, List<AudioSource>>();
    private Dictionary<BattleEffect, List<AudioSource>> m_battleEffects = new Dictionary<BattleEffect, List<AudioSource>>();

    /// <summary>
    /// The setter saves the choice and mutes rather than stops the BGM, so the music keeps running
    /// silently.
    /// </summary>
    public bool MusicOn
    {
        get { return m_MusicOn; }
        set
        {
            m_MusicOn = value;
            PlayerData.Instance().SetMusicStatus(m_MusicOn);
            m_bgmAudio.mute = !m_MusicOn;      
        }
    }

    /// <summary>
    /// The setter saves the choice; turning effects off stops every pooled source through
    /// FreshEffect.
    /// </summary>
    public bool EffectOn
    {
        get { return m_EffectOn; }
        set
        {
            m_EffectOn = value;
            PlayerData.Instance().SetEffectStatus(m_EffectOn);
            FreshEffect();
        }
    }

    public void Init()
    {
        var go = new GameObject("AudioBGM", typeof(AudioSource));
        go.transform.parent = this.transform;
        m_bgmAudio = go.GetComponent<AudioSource>();

        // Goes through the setters, so the values are saved back and the BGM mute is applied.
        MusicOn = PlayerData.Instance().GetMusicStatus();
        EffectOn = PlayerData.Instance().GetEffectStatus();

    }

    void PlayBGM(string path)
    {
        // Loads the clip from Resources on each call and plays it from the start, looping at 0.7
        // volume.
        m_bgmAudio.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        m_bgmAudio.loop = true;
        m_bgmAudio.mute = !MusicOn;
        m_bgmAudio.volume = 0.7f;
        m_bgmAudio.Play();
    }

    public void StopBGM()
    {
        m_bgmAudio.Stop();
    }

    public void PlayBGM()
    {
        m_bgmAudio.Play();
    }
    public void ClearEffect()
    {
        // Destroys every pooled source object and empties both pools; later plays rebuild them.
        foreach (var e in m_bigmapEffects)
        {
            var list = e.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                GameObject.Destroy(list[i].gameObject);
            }
        }
        m_bigmapEffects.Clear();

        foreach (var e in m_battleEffects)
        {
            var list = e.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                GameObject.Destroy(list[i].gameObject);
            }
        }
        m_battleEffects.Clear();
    }

    public void FreshEffect()
    {
        // Nothing happens while effects are on; stopped sources only play again when they are
        // requested again.
        if (EffectOn) return;

        foreach (var e in m_battleEffects)
        {
            var list = e.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].Stop();
            }
        }

        foreach (var e in m_bigmapEffects)
        {
            var list = e.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].Stop();
            }
        }
    }

    public void StopBattleEffect()
    {
        foreach (var e in m_battleEffects)
        {
            var list = e.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].Stop();
            }
        }       
    }

    AudioSource PlayEffect(string path, bool loop)
    {
        // Each call adds a new child AudioSource, which stays until ClearEffect.
        var go = new GameObject("AudioEffect" + path, typeof(AudioSource));
        go.transform.parent = transform;
        AudioSource audio = go.GetComponent<AudioSource>();
        audio.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        audio.loop = loop;
        audio.Play();
        return audio;
    }

    public void PlayBigMapBGM()
    {
        PlayBGM("Music/BGM/bigmap");
    }


    public void PlayBigmapMainUIBGM() 
    {
        PlayBGM("Music/BGM/bigmap_mainUI");
    }

    public void PlayBattleBGM(int chapter)
    {      
        PlayBGM("Music/BGM/chapter_" + chapter);
    }


    public AudioSource PlayBigmapEffect(BigmapEffect bigmapEffect, bool loop = false)
    {      
        if (!m_EffectOn)
        {
            return null;
        }

        string path = SoundResource.GetBigmapEffectPath(bigmapEffect);
        if (path == string.Empty) return null;

        // A reused source keeps the loop setting it was created with; the loop argument only
        // affects newly created sources.
        if (m_bigmapEffects.ContainsKey(bigmapEffect))
        {
            List<AudioSource> audioList = m_bigmapEffects[bigmapEffect];
            for (int i = 0; i < audioList.Count; ++i)
            {
                // The first idle source is used, so the pool grows only when every source for this
                // key is still playing.
                if (!audioList[i].isPlaying)
                {                  
                    audioList[i].Play();                  
                    return audioList[i];
                }
            }
        }
        else
        {
            m_bigmapEffects.Add(bigmapEffect, new List<AudioSource>());
        }

        AudioSource audio = PlayEffect(path, loop);
        m_bigmapEffects[bigmapEffect].Add(audio);

        return audio;
    }


    public AudioSource PlayBattleEffect(BattleEffect battleEffect, bool loop = false, bool only = false)
    {
        if (!m_EffectOn)
        {
            return null;
        }

        string path = SoundResource.GetBattleEffectPath(battleEffect);
        if (path == string.Empty) return null;

        if (m_battleEffects.ContainsKey(battleEffect))
        {
            List<AudioSource> audioList = m_battleEffects[battleEffect];
            for (int i = 0; i < audioList.Count; ++i)
            {
                if (!audioList[i].isPlaying)
                {
                    audioList[i].Play();
                    return audioList[i];
                }          
            }
        }
        else
        {
            m_battleEffects.Add(battleEffect, new List<AudioSource>());
        }

        // This is reached only when every existing source for this key is playing. With only set,
        // any source less than 0.1 s into its clip makes the call return null instead of adding
        // another copy; an empty pool passes the check.
        if (only)
        {
            for(int i=0;i< m_battleEffects[battleEffect].Count;i++)
            {
                if (m_battleEffects[battleEffect][i].time < 0.1f)
                {
                    return null;
                }
            }
        }


        AudioSource audio = PlayEffect(path, loop);
        m_battleEffects[battleEffect].Add(audio);

        return audio;
    }

}
