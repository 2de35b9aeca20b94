/*
 * Plays music and effects through two AudioSources added in Awake, so Awake must run before any
 * play call. Music volume is BgmVolume times MasterVolume, recomputed when either changes; effects
 * use MasterVolume plus a per-call volume, and SoundOnOff mutes both.
 */
using UnityEngine;

public class AudioMgr : G_Singleton<AudioMgr>
{
    public static bool CombatantCry;
    private AudioSource BgmSource;
    private AudioSource EffSource;
    private float BgmVolume = 1f;
    private float MasterVolume = 1f;

    void Awake()
    {
        BgmSource = gameObject.AddComponent<AudioSource>();
        EffSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBGM(string name, float volume)
    {
        BgmVolume = volume;
        BgmSource.clip = Resources.Load<AudioClip>(name);
        BgmSource.loop = true;
        BgmSource.volume = BgmVolume * MasterVolume;
        BgmSource.Play();
    }

    public void PlayEffSound(string name, float volume)
    {
        EffSource.PlayOneShot(Resources.Load<AudioClip>(name), volume);
    }

    public void SoundOnOff(bool value)
    {
        BgmSource.mute = !value;
        EffSource.mute = !value;
    }

    public void SoundVolume(float value)
    {
        MasterVolume = value;
        // E.g. music started at 0.5 under a master of 0.8 plays at 0.4.
        BgmSource.volume = BgmVolume * MasterVolume;
        EffSource.volume = MasterVolume;
    }
}
