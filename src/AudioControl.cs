/*
 * Plays music and sound effects through two AudioSources, a base channel and a sub channel, and
 * only when the matching Setup switch for music or effects is on. Loaded clips are cached in a
 * static Hashtable keyed by Params.AudioClip, so every instance and every scene shares one cache.
 * LoadSource fills the cache, and RemoveSource and RemoveSourceAll empty it. Each play method
 * takes its clip from the cache if present, or else loads it from Resources without caching it. It
 * then sets the volume, records the requested clip, starts playback and sets looping: music loops
 * and effects do not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioControl : MonoBehaviour {
    /// <summary>
    /// Every play, stop, volume and loop call uses these sources directly, so both must be assigned
    /// before any of those calls.
    /// </summary>
    public AudioSource as_Base, as_Sub;

    /// <summary>
    /// Holds the last clip requested on each channel, set before playback starts, and returned
    /// unchanged by getBaseAudioClip and getSubAudioClip even after the sound ends.
    /// </summary>
    Params.AudioClip ac_Base, ac_Sub;

    /// <summary>
    /// Static cache shared by all instances and scenes, so clips loaded in one scene stay available
    /// after a scene change until RemoveSource or RemoveSourceAll runs.
    /// </summary>
    public static Hashtable ht_AudilClipList = new Hashtable();

    enum AudioSort {
        BGM,
        EffectSound
    }

    /// <summary>
    /// Preloads the click sound so that PlayButtonClick finds it in the cache.
    /// </summary>
    void Start() {
        LoadSource(Params.AudioClip.ButtonClick);
    }

    void Update() {

    }

    /// <summary>
    /// Keeps this GameObject and its two sources alive across scene loads.
    /// </summary>
    public void DontDestory() {
        DontDestroyOnLoad(transform.gameObject);
    }

    /// <summary>
    /// Uses the sub channel without setting volume or loop, so the click plays with whatever sub
    /// settings were last applied. LoadSource does nothing when the clip is already cached.
    /// </summary>
    public void PlayButtonClick() {
        if(Setup.getEffectSound()) {
            LoadSource(Params.AudioClip.ButtonClick);
            as_Sub.clip = (AudioClip)ht_AudilClipList[Params.AudioClip.ButtonClick];
            as_Sub.Play();
        }
    }

    /// <summary>
    /// Adds the entry only on the first request. If Resources.Load finds no AudioClip, the "as"
    /// cast stores null under the key, and later lookups then return null instead of reloading.
    /// </summary>
    public void LoadSource(Params.AudioClip audioClip) {
        if ((false == ht_AudilClipList.ContainsKey(audioClip))) {
            ht_AudilClipList.Add(audioClip, Resources.Load(Params.getAudioClipPath(audioClip), typeof(AudioClip)) as AudioClip);
        }
    }

    /// <summary>
    /// A key that is not cached is ignored.
    /// </summary>
    public void RemoveSource(Params.AudioClip audioClip) {
        if (ht_AudilClipList.ContainsKey(audioClip)) {
            ht_AudilClipList.Remove(audioClip);
        }
    }

    public void RemoveSourceAll() {
        ht_AudilClipList.Clear();
    }

    /// <summary>
    /// Music runs on the base channel at volume 0.5 and loops. A clip that is not cached is loaded
    /// from Resources again on every call.
    /// </summary>
    public void PlayBGM(Params.AudioClip audioClip) {
        if (Setup.getBGM()) {
            setBaseVolume(0.5f);
            ac_Base = audioClip;
            if (ht_AudilClipList.ContainsKey(audioClip)) {
                as_Base.clip = (AudioClip)ht_AudilClipList[audioClip];
            } else {
                as_Base.clip = Resources.Load(Params.getAudioClipPath(audioClip), typeof(AudioClip)) as AudioClip;
            }
            as_Base.Play();
            as_Base.loop = true;
        }
    }

    public void SubPlayBGM(Params.AudioClip audioClip) {
        if (Setup.getBGM()) {
            setSubVolume(0.5f);
            ac_Sub = audioClip;
            if (ht_AudilClipList.ContainsKey(audioClip)) {
                as_Sub.clip = (AudioClip)ht_AudilClipList[audioClip];
            } else {
                as_Sub.clip = Resources.Load(Params.getAudioClipPath(audioClip), typeof(AudioClip)) as AudioClip;
            }
            as_Sub.Play();
            as_Sub.loop = true;
        }
    }

    /// <summary>
    /// Shares the base channel with PlayBGM, so this call replaces any music playing there and
    /// leaves the volume at 1.0 afterwards.
    /// </summary>
    public void PlayEffectSound(Params.AudioClip audioClip) {
        if (Setup.getEffectSound()) {
            setBaseVolume(1.0f);
            ac_Base = audioClip;
            if (ht_AudilClipList.ContainsKey(audioClip)) {
                as_Base.clip = (AudioClip)ht_AudilClipList[audioClip];
            } else {
                as_Base.clip = Resources.Load(Params.getAudioClipPath(audioClip), typeof(AudioClip)) as AudioClip;
            }
            as_Base.Play();
            as_Base.loop = false;
        }
    }

    /// <summary>
    /// Same as the one-argument overload, but with the given volume instead of 1.0.
    /// </summary>
    public void PlayEffectSound(Params.AudioClip audioClip, float fl_Volume) {
        if (Setup.getEffectSound()) {
            setBaseVolume(fl_Volume);
            ac_Base = audioClip;
            if (ht_AudilClipList.ContainsKey(audioClip)) {
                as_Base.clip = (AudioClip)ht_AudilClipList[audioClip];
            } else {
                as_Base.clip = Resources.Load(Params.getAudioClipPath(audioClip), typeof(AudioClip)) as AudioClip;
            }
            as_Base.Play();
            as_Base.loop = false;
        }
    }

    /// <summary>
    /// Plays a one-shot effect on the sub channel, so it can sound on top of whatever the base
    /// channel is playing.
    /// </summary>
    public void SubPlayEffectSound(Params.AudioClip audioClip) {
        if (Setup.getEffectSound()) {
            setSubVolume(1.0f);
            ac_Sub = audioClip;
            if (ht_AudilClipList.ContainsKey(audioClip)) {
                as_Sub.clip = (AudioClip)ht_AudilClipList[audioClip];
            } else {
                as_Sub.clip = Resources.Load(Params.getAudioClipPath(audioClip), typeof(AudioClip)) as AudioClip;
            }
            as_Sub.Play();
            as_Sub.loop = false;
        }
    }

    public void SubPlayEffectSound(Params.AudioClip audioClip, float fl_Volume) {
        if (Setup.getEffectSound()) {
            setSubVolume(fl_Volume);
            ac_Sub = audioClip;
            if (ht_AudilClipList.ContainsKey(audioClip)) {
                as_Sub.clip = (AudioClip)ht_AudilClipList[audioClip];
            } else {
                as_Sub.clip = Resources.Load(Params.getAudioClipPath(audioClip), typeof(AudioClip)) as AudioClip;
            }
            as_Sub.Play();
            as_Sub.loop = false;
        }
    }

    public Params.AudioClip getBaseAudioClip() {
        return ac_Base;
    }

    public Params.AudioClip getSubAudioClip() {
        return ac_Sub;
    }

    public bool isBasePlaying() {
        return as_Base.isPlaying;
    }

    public bool isSubPlaying() {
        return as_Sub.isPlaying;
    }

    public void StopBase() {
        as_Base.Stop();
    }

    public void StopSub() {
        as_Sub.Stop();
    }

    /// <summary>
    /// Unity keeps AudioSource volume within 0 to 1, so values outside that range are held at the
    /// nearest end.
    /// </summary>
    public void setBaseVolume(float fl_Volume) {
        as_Base.volume = fl_Volume;
    }

    public void setSubVolume(float fl_Volume) {
        as_Sub.volume = fl_Volume;
    }

    public void setBaseLoop(bool bl_Loop) {
        as_Base.loop = bl_Loop;
    }

    public void setSubLoop(bool bl_Loop) {
        as_Sub.loop = bl_Loop;
    }
}
