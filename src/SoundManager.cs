/*
 * Plays one-shot sound effects and a single looping background track, loading prefabs through
 * ResourceManager.RetrieveObject under "Resources/Sounds/". Each effect prefab is instantiated
 * once as a child, named after the sound, and reused from m_soundList on later calls. Switching
 * music hands the old source to Update, which fades it out and destroys it while fading the new
 * one in. On/off choices are stored in PlayerPrefs as "BGM" and "SoundOnOff", with 0 meaning off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sound Manager Component
/// </summary>
public class SoundManager : MonoBehaviour
{
    private const int _maxSound = 2;
    
    
    /// <summary>
    /// Fade progress for the outgoing and incoming tracks; each grows by deltaTime times
    /// m_interpolationWeight.
    /// </summary>
    private float m_volumeWeight1 = 0f;
    private float m_volumeWeight2 = 0f;

    /// <summary>
    /// Previous track that Update fades from m_musicToDestroyVolume to zero and then destroys.
    /// </summary>
    private AudioSource m_musicToDestroy = null;
    private float m_musicToDestroyVolume = 0f;

    private AudioSource m_music = null;
    /// <summary>
    /// Target volume taken from the music prefab; the new source starts at 0 and Update raises it
    /// to this value.
    /// </summary>
    private float m_musicVolume = 0f;

    /// <summary>
    /// 0 means off; PlaySound treats -1 as not yet read and reloads from PlayerPrefs.
    /// </summary>
    public int m_musicOnOff = 0;			/// BGM 온오프
    public int m_soundOnOff = 0;			/// Sound 온오프

    private static SoundManager s_soundManager = null;

    private List<AudioSource> m_soundList = new List<AudioSource>();

    /// <summary>
    /// At 0.5 per second a full fade takes two seconds; with deltaTime 0.02 that is 100 frames.
    /// </summary>
    private float m_interpolationWeight = 0.5f;

    /// <summary>
    /// Gets the SoundManager Instance.
    /// </summary>
    /// <value>The instance.</value>
    public static SoundManager Instance
    {
        // Unlike most singletons here, this creates its own persistent object when none exists.
        get
        {
            if (null == s_soundManager)
            {
                GameObject managerObj = new GameObject("SoundManager");
                DontDestroyOnLoad(managerObj);

                s_soundManager = managerObj.AddComponent<SoundManager>();
            }

            return s_soundManager;
        }
    }

    /// <summary>
    /// 어웨이크 시 마지막 설정값을 가진다.
    /// </summary>
    public void Awake()
    {
        // Both settings default to on when nothing is saved.
        m_musicOnOff = PlayerPrefs.GetInt("BGM", 1);
        m_soundOnOff = PlayerPrefs.GetInt("SoundOnOff", 1);
    }

    // originalAudio는 프리팹 walkaround
    private GameObject originalAudio = null;
    /// <summary>
    /// 게임 오브젝트를 이용하여 오디오 소스를 얻어온다.
    /// </summary>
    /// <returns>The audio source.</returns>
    /// <param name="name">Name.</param>
    private AudioSource GetAudioSource(string name)
    {
        // Cached sources are matched by GameObject name, which GetAudioSource sets to the sound
        // name below.
        AudioSource sound = m_soundList.Find(rhs => rhs.name == name);

        if (sound != null)
        {
            return sound;
        }

        // Prefixing the sound name gives the path ResourceManager expects, which it lower-cases
        // for its cache.
        string resourceName = name.Insert(0, "Resources/Sounds/");

        GameObject originalAudio = ResourceManager.Instance.RetrieveObject<GameObject>(resourceName);
        if (originalAudio == null)
        {
            return null;
        }
       
        // Parenting to this persistent manager keeps the instance across scene loads.
        GameObject soundObj = Object.Instantiate(originalAudio) as GameObject;
        soundObj.name = name;
        soundObj.transform.parent = transform;


        sound = soundObj.GetComponent<AudioSource>();
        m_soundList.Add(sound);

        return sound;
    }

    /// <summary>
    /// 설정된 사운드 플레이 시키기
    /// </summary>
    /// <param name="audioSource">Audio source.</param>
    public void PlaySound(AudioSource audioSource)
    {
        // An off setting blocks every effect, including those started through the string
        // overloads.
        if (m_soundOnOff == 0)
        {
            return;
        }

        if (audioSource == null)
        {
            return;
        }

        if (audioSource.enabled == false)
        {
            audioSource.enabled = true;
        }

        // PlayOneShot lets repeated calls overlap instead of restarting the clip.
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void PlayHeroSound(string soundName)
    {

        // Hero voices are skipped when the global table entry is 0 and the client reports IsJapen.
        if (Table<GlobalTableData>.GetProperty("IsOpenHeroSound").Note == 0
            && ClientSocket.Instance.IsJapen )
            return;

        // Names of at least seven characters without "(" pick a direction at random:
        // Random.Range(1, 3) returns 1 or 2, so each direction has even odds. A variant name is
        // built from the prefix, and the first prefab that exists is played.
        if (soundName.Length >= 7 && !soundName.Contains("("))
        {
            int rand = Random.Range(1, 3);
            if( rand == 1 )
            {
                for( int i = 0 ; i < 5; i++ )
                {
                    string variantName;
                    // Both branches give prefix + i + "_01": "hr01_05" (index 4 is '_') tries
                    // "hr00_01" up to "hr04_01". A name like "abcd123" tries "abcd0" to "abcd4".
                    if( soundName.ToCharArray()[4].Equals('_') && soundName.ToCharArray()[2].Equals('0'))
                    {
                        variantName = string.Format(soundName.Substring(0,3) + i.ToString()+"_01");
                    }
                    else if( soundName.ToCharArray()[4].Equals('_') )
                    {
                        variantName = string.Format(soundName.Substring(0,3)+ i.ToString()+"_01");
                    }
                    else
                    {
                        variantName = string.Format(soundName.Substring(0,4) + i.ToString());
                    }
                    string resourceName = string.Format( "Resources/Sounds/" + variantName );
                    GameObject originalAudio = ResourceManager.Instance.RetrieveObject<GameObject>(resourceName);
                    if (originalAudio)
                    {
                        PlaySound(variantName);
                        NativeDebug.LogError(variantName);
                        break;
                    }
                }
            }
            else
            {
                // The descending direction tries 5 down to 0 with the suffix "_02" when index 2 is
                // '0', or "_03" otherwise; for example, "hr11_05" tries "hr15_03" first.
                for( int i = 5 ; i >= 0; i-- )
                {
                    string variantName;
                    if( soundName.ToCharArray()[4].Equals('_') && soundName.ToCharArray()[2].Equals('0'))
                    {
                        variantName = string.Format(soundName.Substring(0,3) + i.ToString()+"_02");
                    }
                    else if( soundName.ToCharArray()[4].Equals('_') )
                    {
                        variantName = string.Format(soundName.Substring(0,3)+ i.ToString()+"_03");
                    }
                    else
                    {
                        variantName = string.Format(soundName.Substring(0,4) + i.ToString());
                    }
                    string resourceName = string.Format( "Resources/Sounds/" + variantName );
                    GameObject originalAudio = ResourceManager.Instance.RetrieveObject<GameObject>(resourceName);
                    if (originalAudio)
                    {
                        PlaySound(variantName);
                        NativeDebug.LogError(variantName);
                        break;
                    }
                }
            }
        }
        else
        {
            // Shorter names need at least four characters. A start digit from 0 to 4 is chosen,
            // and the loop counts down to the first existing "prefix+digit" prefab; with rand 3
            // and only "xxxx1" present, it tries 3, 2, then plays 1.
            int rand = Random.Range(0, 5);
            GameObject originalAudio = null;
            string variantName = string.Empty;            
            // 만약 rand로 뽑은 숫자에 해당하는 사운드가 없으면 
            // -1씩 차감해가면서 사운드를 찾을 때 까지 반복
            do
            {
                variantName = string.Format(soundName.Substring(0, 4) + rand.ToString());
                string resourceName = string.Format("Resources/Sounds/" + variantName);
                originalAudio = ResourceManager.Instance.RetrieveObject<GameObject>(resourceName);
                // Called before the existence check, but a missing prefab yields a null source,
                // which PlaySound ignores.
                PlaySound(variantName);

                if (rand > 0)
                    rand--;
                else
                    break;

            } while (!originalAudio);                        
        }
    }
    
    /// <summary>
    /// 설정된 사운드 플레이 시키기
    /// </summary>
    /// <param name="name">Name.</param>
    public void PlaySound(string name)
    {
        if (m_soundOnOff == -1)
        {
            m_soundOnOff = PlayerPrefs.GetInt("SoundOnOff", 1);
        }

        if (m_soundOnOff == 0)
        {
            return;
        }

        PlaySound(GetAudioSource(name));
    }

    /// <summary>
    /// 볼륨조절하여 플레이사운드 시키기
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="volume">Volume.</param>
    public void PlaySound(string name, float volume)
    {
        // The volume is set on the cached source and stays on it, so later calls without a volume
        // play at this level.
        if (m_soundOnOff == -1)
        {
            m_soundOnOff = PlayerPrefs.GetInt("SoundOnOff", 1);
        }

        if (m_soundOnOff == 0)
        {
            return;
        }

        AudioSource sound = GetAudioSource(name);

        if (sound == null)
        {
            return;
        }

        sound.volume = volume;
        PlaySound(sound);
    }

    /// <summary>
    /// Plays the music.
    /// </summary>
    /// <param name="name">Name.</param>
    public void PlayMusic(string name)
    {
        // Reread so a setting saved by other code applies to the new track.
        m_musicOnOff = PlayerPrefs.GetInt("BGM", 1);

        if (null != m_music)
        {
            // Requesting the current track leaves it playing instead of restarting it.
            if (m_music.name == name)
            {
                return;
            }

            // Only one track can fade out at a time, so an older outgoing track is destroyed at
            // once.
            if (null != m_musicToDestroy)
            {
                Destroy(m_musicToDestroy.gameObject);
            }

            m_musicToDestroyVolume = m_musicVolume;
            m_musicToDestroy = m_music;
            m_music = null;
        }

        string resourceName = "Resources/Sounds/" + name;

        Debug.Log("Sound Name : " + resourceName);

        originalAudio = ResourceManager.Instance.RetrieveObject<GameObject>(resourceName);

        if (null == originalAudio)
        {
            Debug.Log("There isn't sound : " + resourceName);
            return;
        }

        GameObject musicObj = Object.Instantiate(originalAudio)as GameObject;
        musicObj.name = name;
        musicObj.transform.parent = transform;
        
        m_music = musicObj.GetComponent<AudioSource>();
        m_music.loop = true;
        // The prefab's volume becomes the fade-in target, and the source starts silent.
        m_musicVolume = m_music.volume;
        m_music.volume = 0f;
        

        // With music off, the track is still created and kept, so turning music on later can Play
        // it.
        if (m_musicOnOff == 0)
        {
            MusicStop();
            return;
        }

        m_music.Play();
    }

    /// <summary>
    /// 음악온오프 업데이트
    /// </summary>
    public void UpdateMusicOnOff()
    {
        // Syncs with the saved setting and only starts or stops the track when it changed.
        if (m_musicOnOff == PlayerPrefs.GetInt("BGM", 1)) 
            return;

        m_musicOnOff = PlayerPrefs.GetInt("BGM", 1);

        // 음악이 플레이 마지막에 되어 있으면
        if (null != m_music && m_musicOnOff == 0) 
            m_music.Stop();

        if (null != m_music && m_musicOnOff == 1) 
            m_music.Play();
    }

    /// <summary>
    /// 사운드 온오프 설정하기
    /// </summary>
    /// <param name="i">The index.</param>
    public void SetSoundOnOff(int i)
    {
        if (m_soundOnOff != i)
        {
            m_soundOnOff = i;
            PlayerPrefs.SetInt("SoundOnOff", m_soundOnOff);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 뮤직온오프 설정하기
    /// </summary>
    /// <param name="i">The index.</param>
    public void SetMusicOnOff(int i)
    {
        // Besides saving the choice, this applies it to the current track at once; only 0 and 1
        // start or stop playback.
        if (m_musicOnOff != i)
        {
            m_musicOnOff = i;
            PlayerPrefs.SetInt("BGM", m_musicOnOff);
            PlayerPrefs.Save();

            if (null != m_music && m_musicOnOff == 0)
                m_music.Stop();

            if (null != m_music && m_musicOnOff == 1)
                m_music.Play();
        }
    }

    /// <summary>
    /// 뮤직스탑하기
    /// </summary>
    public void MusicStop()
    {
        if (m_music != null)
        {
            m_music.Stop();
        }
    }

    /// <summary>
    /// 사운드 온오프 업데이트
    /// </summary>
    public void UpdateSoundOnOff()
    {
        if (m_soundOnOff == PlayerPrefs.GetInt("SoundOnOff", 1))
            return;

        m_soundOnOff = PlayerPrefs.GetInt("SoundOnOff", 1);
    }

    /// <summary>
    /// 사운드 클리어시키기
    /// </summary>
    public void ClearSound()
    {
        /// 리스트 내에 존재하는 사운드 소스 해제시키기
        foreach (AudioSource source in m_soundList)
        {
            // Destroys every cached effect instance; the next request instantiates the prefab
            // again.
            Destroy(source.gameObject);
        }

        /// 리스트 해제시키기
        m_soundList.Clear();
    }

    /// <summary>
    /// 배경 음악 클리어시키기
    /// </summary>
    public void ClearMusic()
    {
        if (null == m_music) return;

        Destroy(m_music.gameObject);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        /// 이전 배경음악시키기
        if (null != m_musicToDestroy)
        {
            // Lerp clamps its weight at 1, so the volume reaches exactly 0 and the check below
            // fires.
            m_volumeWeight1 += Time.deltaTime * m_interpolationWeight;
            m_musicToDestroy.volume = Mathf.Lerp(m_musicToDestroyVolume, 0, m_volumeWeight1);

            if (m_musicToDestroy.volume == 0)
            {
                m_musicToDestroy.Stop();

                m_volumeWeight1 = 0f;
                AudioClip audioClip = m_musicToDestroy.clip;
                Destroy(m_musicToDestroy.gameObject);
                // The clip is unloaded after the object is destroyed, to free its memory.
                Resources.UnloadAsset(audioClip);
                audioClip = null;
                m_musicToDestroy = null;
            }
        }

        // The fade-in runs until the volume equals the prefab's volume, and then the weight resets
        // for the next track.
        if (null != m_music && m_music.volume != m_musicVolume)
        {
            m_volumeWeight2 += Time.deltaTime * m_interpolationWeight;
            m_music.volume = Mathf.Lerp(0, m_musicVolume, m_volumeWeight2);
        }
        else
        {
            m_volumeWeight2 = 0f;
        }
    }
}
