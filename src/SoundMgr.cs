/*
 * Plays sounds through two AudioSources created in Awake on a self-made object that survives scene
 * loads: a looping one for music and one for overlapping one-shot effects. Awake runs inside
 * AddComponent, so both sources exist before Instance returns. The per-player switches are read
 * from PlayerPrefs on each call, so turning music off stops the current track only when PlayMusic
 * next runs. Clips are loaded from Resources on every play.
 */
using UnityEngine;

// Menu and battle music plus button, catch and attack effects; clips come from Resources/Sounds.
// Per player, "<PlayName>_music" or "<PlayName>_sounds" set to -1 turns music or effects off.
public class SoundMgr : MonoBehaviour
{
    private static SoundMgr _instance = null;
    private AudioSource musicSource;
    private AudioSource effectSource;

    public static SoundMgr Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new GameObject("SoundMgr").AddComponent<SoundMgr>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        effectSource = gameObject.AddComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);
    }

    public void PlayBtnSound()
    {
        PlayEffect("btn");
    }

    public void PlayCatchSound()
    {
        PlayEffect("catch");
    }

    public void PlayAttackSound()
    {
        PlayEffect("attack");
    }

    public void PlayLocalMainSound()
    {
        PlayMusic("main");
    }

    public void PlayFightBgSound()
    {
        PlayMusic("fight");
    }

    public void StopFightBgSound()
    {
        // Leaving battle returns to the main track, which restarts since the clip differs.
        PlayLocalMainSound();
    }

    void PlayEffect(string clipName)
    {
        if (PlayerPrefs.GetInt(PlayInfo.Instance.PlayName + "_sounds") == -1)
        {
            return;
        }
        AudioClip clip = AssetsManager.LoadResource<AudioClip>("Sounds/" + clipName);
        // A missing clip has already been logged by AssetsManager, and the effect is skipped.
        if (clip != null)
        {
            effectSource.PlayOneShot(clip);
        }
    }

    void PlayMusic(string clipName)
    {
        if (PlayerPrefs.GetInt(PlayInfo.Instance.PlayName + "_music") == -1)
        {
            musicSource.Stop();
            return;
        }
        AudioClip clip = AssetsManager.LoadResource<AudioClip>("Sounds/" + clipName);
        // The same track already playing goes on without restarting.
        if (musicSource.clip == clip && musicSource.isPlaying)
        {
            return;
        }
        // A missing music clip is null here, so the source is left with no clip and plays nothing.
        musicSource.clip = clip;
        musicSource.Play();
    }
}
