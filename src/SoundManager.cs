/*
 * Central audio singleton with separate sources for music, sound effects and wind. Every play,
 * pause and fade method first checks the "SE" or "BGM" flag from PlayerPrefsEx and does nothing
 * when that flag is off; StopBGM skips this check. Update scales wind volume with MoveCamera's
 * steering power during play. All the fade coroutines advance on unscaled time, except
 * FadeOutChangeBGM, which uses Time.deltaTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public AudioSource audioBGM;
    public AudioSource audioSE;
    public AudioSource audioWind; 

    public AudioClip[] SE_get;
    public AudioClip[] SE_hit;
    public AudioClip SE_meter;
    public AudioClip BGM_main; 
    public AudioClip SE_Bell;
    public AudioClip SE_title;
    public AudioClip SE_stageSelect;
    public AudioClip SE_LevelUpBefore;
    public AudioClip SE_LevelUp;
    public AudioClip SE_pause;
    public AudioClip[] SE_countDown;
    public AudioClip SE_good;
    public AudioClip SE_lock;
    public AudioClip SE_lockAd;
    public AudioClip SE_TimeOut;
    public AudioClip SE_FailedVideo;
    public AudioClip SE_switch;

    //音量変更
    void Update()
    {
        if (MoveCamera.Instance.state == MoveCamera.GameState.Play)
        {
            // For example, powerX 0.2 and powerY -0.4 give 0.4*2+0.1 = 0.9. The 0.1 is the floor
            // when there is no input, and AudioSource clamps any result above 1.
            audioWind.volume = Mathf.Max(Mathf.Abs(MoveCamera.Instance.powerX), Mathf.Abs(MoveCamera.Instance.powerY)) * 2 + 0.1f;
        }
    }

    public void PlaySE(AudioClip _clip)
    {
        if(!PlayerPrefsEx.GetBool("SE")) { return; }
        // PlayOneShot layers the clip over whatever audioSE is already playing and leaves the
        // source's assigned clip alone.
        audioSE.PlayOneShot(_clip);
    }

    public void PlayStopSE(AudioClip _clip, bool _play)
    {
        if (!PlayerPrefsEx.GetBool("SE")) { return; }
        // This path uses the source's own clip, so a later call with _play false can stop it. It
        // replaces any clip set earlier.
        if( _play)
        {
            audioSE.clip = _clip;
            audioSE.Play();
        }
        else
        {
            audioSE.Stop();
            audioSE.clip = null;
        }
    }

    public void PlayBGM(AudioClip _clip)
    {
        if (!PlayerPrefsEx.GetBool("BGM")) { return; }

        audioBGM.clip = _clip;
        audioBGM.Play();
    }

    public void StopBGM()
    {
        if (audioBGM.isPlaying)
        {
            audioBGM.Stop();
        }
    }

    public void PauseBGM(bool _isPause)
    {
        if (!PlayerPrefsEx.GetBool("BGM")) { return; }
        if (_isPause)
        {
            audioBGM.Pause();
        }
        else
        {
            audioBGM.Play();
        }
    }

    public IEnumerator FadeOutChangeBGM(AudioClip nextClip)
    {
        if (!PlayerPrefsEx.GetBool("BGM")) { yield break; }
        // Volume drops by 0.3 per second of scaled time, so from full volume the next clip starts
        // after about 3.3 seconds.
        while (audioBGM.volume > 0)
        {
            audioBGM.volume -= Time.deltaTime * 0.3f;
            if (audioBGM.volume <= 0)
            {
                audioBGM.Stop();
                PlayBGM(nextClip);
                break;
            }
            yield return null;
        }
    }

    public IEnumerator FadeBGM(AudioSource _audioSource, float _fromVol, float _toVol, float _time = 2f)
    {
        if (!PlayerPrefsEx.GetBool("BGM")) { yield break; }
        float time = 0.0f;

        // time/_time runs from 0 toward 1. The loop can stop short of the end, so the assignment
        // after it lands exactly on _toVol.
        while (time <= _time)
        {
            _audioSource.volume = Mathf.Lerp(_fromVol, _toVol, time / _time);
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        _audioSource.volume = _toVol;
        yield break;
    }

    public IEnumerator FadeVolume(float _time, float _to)
    {
        if (!PlayerPrefsEx.GetBool("BGM")) { yield break; }
        // Fades from whatever volume audioBGM has when called, rather than from a fixed start
        // value.
        float startVol = audioBGM.volume;
        float time = 0.0f;
        while (time <= _time)
        {
            audioBGM.volume = Mathf.Lerp(startVol, _to, time / _time);
            time += Time.unscaledDeltaTime;
            yield return null;
        }

    }

    public IEnumerator FadeInBGM(AudioClip nextClip, float _time)
    {
        if (!PlayerPrefsEx.GetBool("BGM")) { yield break; }
        // Restarts audioBGM with the new clip at volume 0 and then raises it linearly to 1 over
        // _time unscaled seconds.
        audioBGM.volume = 0;
        audioBGM.clip = nextClip;
        audioBGM.Play();

        float time = 0.0f;
        while (time <= _time)
        {
            audioBGM.volume = Mathf.Lerp(0, 1, time / _time);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        audioBGM.volume = 1;
    }
}
