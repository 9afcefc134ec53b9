using UnityEngine;

/// <summary>
/// Kept across scenes: plays the background music and the sound effects, and switches them off as
/// the player's setting says.
/// </summary>
public class SoundManagerSystem : MonoBehaviour
{
    public static SoundManagerSystem instance;

    public AudioClip globalBGM;
    public AudioClip inGameBGM;
    public AudioClip sfxWin;

    AudioSource bgmSource;
    AudioSource sfxSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            bgmSource = gameObject.AddComponent<AudioSource>();
            sfxSource = gameObject.AddComponent<AudioSource>();
            bgmSource.mute = StaticData.isBGMMute;
            sfxSource.mute = StaticData.isSFXMute;
            SetBGM(globalBGM);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetBGM(AudioClip clip)
    {
        bgmSource.clip = clip;
        bgmSource.Play();
    }

    public void PlaySFX(EnumData.SFXType type)
    {
        switch (type)
        {
            case EnumData.SFXType.Win:
                sfxSource.PlayOneShot(sfxWin);
                break;
        }
    }

    public void SetMuteBGM()
    {
        StaticData.isBGMMute = !StaticData.isBGMMute;
        bgmSource.mute = StaticData.isBGMMute;
        DataUtility.SaveSettingBGM(StaticData.isBGMMute);
    }

    public void SetMuteSFX()
    {
        StaticData.isSFXMute = !StaticData.isSFXMute;
        sfxSource.mute = StaticData.isSFXMute;
        DataUtility.SaveSettingSFX(StaticData.isSFXMute);
    }
}
