/*
 * Plays sound effects through one AudioSource and music through another, and uses each source's
 * enabled flag as its on/off switch. Every play, stop and change method returns early while its
 * source is disabled. Effects are looked up in the serialized effectSoundData and music in
 * soundConfig. Init loads soundConfig from Resources, so the SoundType music methods need Init to
 * have run. Music changes wait for the clip's audio data to load, then pass through a lowered
 * volume.
 */
using DG.Tweening;
using Lofelt.NiceVibrations;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
[Singleton("SoundController", true)]
public class SoundController : Singleton<SoundController>
{
    [SerializeField] AudioSource soundSource;
    [SerializeField] AudioSource musicSource;

    private SoundData soundConfig;
    [SerializeField] private SoundData effectSoundData;
    public SoundData EffectSoundData
    {
        get => effectSoundData;
        set => effectSoundData = value;
    }

    private float waitToChangeMusic;
    
    public void Init()
    {
        // The preference defaults to 1, so only a stored 0 selects the Halloween music set; a
        // missing key loads the regular one.
        if (PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_IS_RUNNING, 1) == 0)
        {
            soundConfig = Resources.Load("Sounds/HalloweenMusicSoundData") as SoundData;
        }
        else
        {
            soundConfig = Resources.Load("Sounds/MusicSoundData") as SoundData;
        }
        // Both switches start from the player profile; SetSoundOn and SetMusicOn change them
        // later.
        soundSource.enabled = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn;
        musicSource.enabled = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn;
    }

    public void SetSoundOn(bool isOn)
    {
        soundSource.enabled = isOn;
    }
    
    public void SetMusicOn(bool isOn)
    {
        musicSource.enabled = isOn;
    }
    
    public void PlayOneShot(SoundType soundType)
    {
        // A disabled source means effects are switched off, so the clip is not even looked up.
        if(!soundSource.enabled)
            return;
        var clip = effectSoundData.GetSound(soundType);
        if (clip != null)
        {
            soundSource.PlayOneShot(clip);
        }
    }
    
    public void PlayOneShot(SoundType soundType, float volumeScale)
    {
        if(!soundSource.enabled)
            return;
        var clip = effectSoundData.GetSound(soundType);
        if (clip != null)
        {
            soundSource.PlayOneShot(clip, volumeScale);
        }
    }
    
    public void PlayOneShot(AudioClip sound)
    {
        if(!soundSource.enabled)
            return;
        if (sound != null)
        {
            soundSource.PlayOneShot(sound);
        }
    }
    
    public void PlayOneShot(AudioClip sound, float volumeScale)
    {
        if(!soundSource.enabled)
            return;
        if (sound != null)
        {
            soundSource.PlayOneShot(sound,volumeScale);
        }
    }
    
    public void PlayMusic(SoundType soundType, Action finishedAction = null)
    {
        if(!musicSource.enabled)
            return;
        var clip = soundConfig.GetSound(soundType);
        if (clip != null)
        {
            musicSource.clip = clip;
            // Music played this way does not loop, so the finishing callback can fire once the
            // clip ends.
            musicSource.loop = false;
            musicSource.Play();
            if (finishedAction != null)
                StartCoroutine(WaitToFinishMusic(finishedAction));
        }
    }

    public void PlayMusic(AudioClip clip, Action finishedAction = null)
    {
        if(!musicSource.enabled)
            return;
        if (clip != null)
        {
            musicSource.clip = clip;
            musicSource.loop = false;
            musicSource.Play();
            if (finishedAction != null)
                StartCoroutine(WaitToFinishMusic(finishedAction));
        }
    }

    IEnumerator WaitToFinishMusic(Action finishedAction)
    {
        // Checked each frame, so it also fires early if the music is stopped. If another PlayMusic
        // call swaps a clip in meanwhile, it waits for that clip instead.
        yield return new WaitUntil(() => !musicSource.isPlaying);
        finishedAction?.Invoke();
    }

    public void StopMusic()
    {
        if(!musicSource.enabled)
            return;
        musicSource.Stop();
    }

    public void ChangeBackgroundMusic(SoundType soundType, bool isLoop = true)
    {
        if(!musicSource.enabled)
            return;
        var audioClip = soundConfig.GetSound(soundType);
        if (audioClip != null)
        {
            // preLoad for seamless playing
            if (audioClip.loadState == AudioDataLoadState.Unloaded ||
                audioClip.loadState == AudioDataLoadState.Failed)
                audioClip.LoadAudioData();
            
            // Playback switches only inside the coroutine, once the data has loaded.
            StartCoroutine(WaitToPlaySound(audioClip, isLoop));
        }
    }
    
    
    public void ChangeBackgroundMusic(AudioClip audio, bool isLoop = true)
    {
        if(!musicSource.enabled)
            return;
        if (audio != null)
        {
            // preLoad for seamless playing
            if (audio.loadState == AudioDataLoadState.Unloaded ||
                audio.loadState == AudioDataLoadState.Failed)
                audio.LoadAudioData();
            
            StartCoroutine(WaitToPlaySound(audio, isLoop));
        }
    }

    IEnumerator WaitToPlaySound(AudioClip audioClip, bool isLoop = true)
    {
        // A clip whose load ends in Failed never reaches Loaded, so this wait does not finish and
        // the music stays unchanged.
        yield return new WaitUntil(() => audioClip.loadState == AudioDataLoadState.Loaded);
        // The loop flag is set before the fade, so it also applies to the outgoing clip during
        // that second.
        musicSource.loop = isLoop;
        // Lowers the current music to volume 0.2 over 1 s, swaps in the new clip, then raises the
        // volume back to 1 over 1 s.
        musicSource.DOFade(0.2f, 1).OnComplete(() =>
        {
            musicSource.clip = audioClip;
            musicSource.Play();
            musicSource.DOFade(1f, 1);
        });
    }
}
