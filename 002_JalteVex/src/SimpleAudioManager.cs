/*
 * Plays audio clips loaded by key through the loader base class, each on its own child GameObject
 * with an AudioSource, and tracks them in one list so Update can fade, expire and destroy them.
 * Every frame a clip's heard volume is recomputed as its own faded volume times its channel's
 * faded volume times the master volume and a sound-level factor tweened from the saved setting. A
 * key must be played before it can be faded, pitched or stopped; those calls look the clip up by
 * key and do nothing when it is absent. Channels are created lazily the first time they are read
 * or set.
 */
using UnityEngine;
using DG.Tweening;
using BRAROZA;
using System.Collections.Generic;

/// <summary>
/// Per-clip state shared between the manager and callers that keep the returned reference. Update
/// moves currentVolume toward targetVolume at fadeSpeed per second, and isDisposed turns true once
/// the manager has destroyed the clip.
/// </summary>
public class SimpleAudioClipData
{
    public string key;
    public float birthTimeStamp;
    public AudioSource source;
    public float targetVolume;
    public float currentVolume;
    public float fadeSpeed;
    public bool loop;
    public float pitch = 1f;
    public bool ignoresMute;
    public int audioChannelIdx;
    public bool killOnZeroVolume;
    public bool isDisposed;
}

/// <summary>
/// A volume bus that clips refer to by idx. Update fades currentVolume linearly toward
/// targetVolume, and a new channel starts with both set to the same value, so it has nothing to
/// fade.
/// </summary>
public class SimpleAudioChannel
{
    public int idx;
    public float targetVolume;
    public float currentVolume;
    public float fadeSpeed;

    public SimpleAudioChannel(int idx, float volume)
    {
        this.idx = idx;
        this.currentVolume = volume;
        this.targetVolume = volume;
    }
}

public class SimpleAudioManager : JITResourceLoader
{
    /// <summary>
    /// Both aliases resolve to the shared-layers channel index.
    /// </summary>
    public static class AudioTypes { public const int SoundEffect = AEAudioChannel.sharedLayers; }
    public static class SimpleAudioType { public const int UI = AEAudioChannel.sharedLayers; }
    public float MasterVolume = 1f;

    private bool isMuted = false;
    private Transform myTransform;
    /// <summary>
    /// End value of the sound-level tween, taken from soundLevels for the current setting.
    /// </summary>
    private float soundLevelFactor = 1f;
    private Tweener soundLevelTween;
    /// <summary>
    /// The factor GetVolume actually uses. It starts at 0, so the first SetSoundLevel call from
    /// Awake fades sound in over one second.
    /// </summary>
    private float currentSoundLevelFactor;
    /// <summary>
    /// Factors indexed by the integer value of Settings.SoundLevel. Index 0 is silent, and a level
    /// outside 0 to 3 would throw on lookup.
    /// </summary>
    private float[] soundLevels = new float[] { 0f, 0.1f, 0.5f, 1f };
    /// <summary>
    /// Clips currently owned by the manager. There is at most one entry per key, because Play
    /// reuses an existing key.
    /// </summary>
    private List<SimpleAudioClipData> activeAudioClips = new List<SimpleAudioClipData>();
    private Dictionary<int, SimpleAudioChannel> audioChannels = new Dictionary<int, SimpleAudioChannel>();

    #region MonoBehaviour

    /// <summary>
    /// Keeps a single manager across scene loads. Any extra instance destroys itself before base
    /// initialisation runs, and the surviving one applies the saved sound level.
    /// </summary>
    protected override void Awake()
    {
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        base.Awake();
        myTransform = transform;

        Settings.SoundLevel soundLevel = Settings.GetValue<Settings.SoundLevel>(Settings.SoundKey);
        this.SetSoundLevel(soundLevel);
    }

    #endregion

    /// <summary>
    /// Load a soundclip by key and start playing it.
    /// </summary>
    public SimpleAudioClipData Play(int channelIDX, string key, float targetVolume = 1f, bool loop = false, float fadeSpeed = 0f, float pitch = 1f, bool ignoresMute = false)
    {
        // A key already in the list restarts its existing AudioSource instead of creating a second
        // one, overwriting all of its playback settings.
        int existingClipIdx = activeAudioClips.FindIndex((item) => item.key == key);
        if (existingClipIdx != -1)
        {
            //A instance is alive, its played again.
            SimpleAudioClipData existingClip = activeAudioClips[existingClipIdx];
            // With a fade, or while muted, the source starts silent. Update then raises it frame
            // by frame, including to the low level for clips that ignore mute.
            existingClip.source.volume = (fadeSpeed <= 0f && !isMuted ? this.GetVolume(ignoresMute, targetVolume, channelIDX) : 0f);
            existingClip.source.loop = loop;
            existingClip.source.pitch = pitch;
            existingClip.source.Play();
            existingClip.birthTimeStamp = Time.realtimeSinceStartup;
            existingClip.targetVolume = targetVolume;
            // currentVolume starts at 0 when fading so Update can ramp it up. For example,
            // fadeSpeed 0.65 with target 1 reaches full volume after about 1.5 seconds.
            existingClip.currentVolume = fadeSpeed <= 0f ? targetVolume : 0f;
            existingClip.loop = loop;
            existingClip.fadeSpeed = fadeSpeed;
            existingClip.pitch = pitch;
            existingClip.audioChannelIdx = channelIDX;
            existingClip.ignoresMute = ignoresMute;

            return existingClip;
        }

        // A key that yields no clip falls through to the warning below and returns null, so
        // callers must check the result.
        AudioClip clip = (AudioClip)base.GetAssetByKey(key, true);
        if (clip != null)
        {
            // The object is named after the key and parented under the persistent manager, so it
            // survives scene loads with it; destroyClipData destroys it.
            GameObject clipGO = new GameObject("audio: " + key);
            clipGO.transform.parent = this.myTransform;
            AudioSource source = clipGO.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = clip;
            source.volume = fadeSpeed <= 0f && !isMuted ? this.GetVolume(ignoresMute, targetVolume, channelIDX) : 0f;
            source.loop = loop;
            source.pitch = pitch;
            source.Play();

            SimpleAudioClipData clipData = new SimpleAudioClipData();
            clipData.key = key;
            clipData.birthTimeStamp = Time.realtimeSinceStartup;
            clipData.source = source;
            clipData.targetVolume = targetVolume;
            clipData.currentVolume = fadeSpeed <= 0f ? targetVolume : 0f;
            clipData.loop = loop;
            clipData.fadeSpeed = fadeSpeed;
            clipData.pitch = pitch;
            clipData.ignoresMute = ignoresMute;
            clipData.audioChannelIdx = channelIDX;

            this.activeAudioClips.Add(clipData);
            return clipData;
        }

        Log.DoWarning(DebugPriority.Development, "SimpleAudioManager.Play: Clip not found: " + key);
        return null;
    }

    #region Update

    /// <summary>
    /// Channels update before clips, so clip volumes applied this frame already use this frame's
    /// channel volume.
    /// </summary>
    void Update()
    {
        this.updateAudioChannels();
        this.updateAudioClips();
    }

    private void updateAudioChannels()
    {
        float deltaTime = Time.deltaTime;
        foreach (KeyValuePair<int, SimpleAudioChannel> current in this.audioChannels)
        {
            SimpleAudioChannel channel = current.Value;
            // Linear fade clamped at the target. For example, current 1, target 0.3 and fadeSpeed
            // 0.65 takes about 1.1 seconds; a fadeSpeed of 0 or below snaps to the target at once.
            if (channel.currentVolume != channel.targetVolume)
            {
                if (channel.fadeSpeed <= 0f)
                {
                    channel.currentVolume = channel.targetVolume;
                }
                else if (channel.currentVolume < channel.targetVolume)
                {
                    channel.currentVolume = Mathf.Min(channel.targetVolume, channel.currentVolume + deltaTime * channel.fadeSpeed);
                }
                else
                {
                    channel.currentVolume = Mathf.Max(channel.targetVolume, channel.currentVolume - deltaTime * channel.fadeSpeed);
                }
            }
        }
    }

    private void updateAudioClips()
    {
        float time = Time.realtimeSinceStartup;
        float deltaTime = Time.deltaTime;
        // Walks backwards because destroyClipData removes entries from the list during the loop.
        int i = this.activeAudioClips.Count;
        while (--i > -1)
        {
            SimpleAudioClipData clipData = this.activeAudioClips[i];
            //When AudioSource is destroyed, this clip must be killed as well.
            if (clipData.source == null)
            {
                this.destroyClipData(clipData);
                continue;
            }

            //Kill non loopings clips when duration has elapsed.
            if (!clipData.loop && Mathf.Max(1f, clipData.source.clip.length) < time - clipData.birthTimeStamp)
            {
                // Age is measured in unscaled real time, and a one-shot is kept for at least one
                // second. A 0.4 second clip is removed 1 second after it started.
                this.destroyClipData(clipData);
                continue;
            }

            //Lerp volume towards target
            if (clipData.currentVolume != clipData.targetVolume)
            {
                // Same linear fade as the channels, in units of clip volume per second.
                if (clipData.fadeSpeed <= 0f)
                {
                    clipData.currentVolume = clipData.targetVolume;
                }
                else if (clipData.currentVolume < clipData.targetVolume)
                {
                    clipData.currentVolume = Mathf.Min(clipData.targetVolume, clipData.currentVolume + deltaTime * clipData.fadeSpeed);
                }
                else
                {
                    clipData.currentVolume = Mathf.Max(clipData.targetVolume, clipData.currentVolume - deltaTime * clipData.fadeSpeed);
                }
            }
            // Set by the soft Stop. The clip is destroyed on the first frame its faded volume
            // reaches 0.
            if (clipData.killOnZeroVolume && clipData.currentVolume <= 0f)
            {
                this.destroyClipData(clipData);
                continue;
            }

            //Apply lerped values to audioSource
            clipData.source.volume = this.GetVolume(clipData.ignoresMute, clipData.currentVolume, clipData.audioChannelIdx);
            // Pitch and loop are reapplied every frame, like the volume, so SetPitch and
            // SetTargetVolume take effect on the next Update.
            clipData.source.pitch = clipData.pitch;
            clipData.source.loop = clipData.loop;
        }
    }

    #endregion

    #region Helper

    /// <summary>
    /// Heard volume is clip volume × channel volume × master × tweened sound-level factor; for
    /// example 1 × 0.8 × 1 × 0.5 gives 0.4. When muted the factor is 0, except for clips that
    /// ignore mute, which use the LOW level's factor instead.
    /// </summary>
    float GetVolume(bool ignoresMute, float targetVolume, int channel)
    {
        float soundVol = this.MasterVolume * this.currentSoundLevelFactor;
        if (isMuted)
        {
            soundVol = 0f;
            if (ignoresMute)
            {
                soundVol = this.MasterVolume * this.GetSoundLevel(Settings.SoundLevel.LOW);
            }
        }
        return targetVolume * GetAudioChannelVolume(channel) * soundVol;
    }

    public void SetSoundLevel(Settings.SoundLevel level)
    {
        // Level 0 mutes, and any other level unmutes.
        int newLevel = (int)level;
        if (newLevel == 0)
        {
            this.isMuted = true;
        }
        else if (this.isMuted)
        {
            this.isMuted = false;
        }

        soundLevelFactor = soundLevels[newLevel];
        if (soundLevelTween != null)
        {
            // Killing the running tween first stops an older tween from overwriting the factor
            // while the new one runs.
            soundLevelTween.Kill();
        }

        // The factor eases from its present value to the new one over one second, so a level
        // change never jumps.
        soundLevelTween = DOTween
                            .To(SetSound, currentSoundLevelFactor, soundLevelFactor, 1f)
                            .SetEase(Ease.OutSine);
    }

    void SetSound(float value)
    {
        currentSoundLevelFactor = value;
    }

    /// <summary>
    /// Reads the factor table directly, without regard to mute or the tween.
    /// </summary>
    public float GetSoundLevel(Settings.SoundLevel level)
    {
        return soundLevels[(int)level];
    }

    /// <summary>
    /// Set a target volume and lerp towards it.
    /// </summary>
    public void SetTargetVolume(string key, float targetVolume, float fadeSpeed = -1f)
    {
        // With the default fadeSpeed of -1, the next Update snaps straight to the target.
        SimpleAudioClipData clip = this.GetActiveClipByKey(key);
        if (clip != null)
        {
            clip.targetVolume = targetVolume;
            clip.fadeSpeed = fadeSpeed;
        }
    }

    public void SetTargetVolume(string key, float targetVolume)
    {
        // Keeps the clip's current fadeSpeed, so the change moves at whatever speed Play or an
        // earlier call set.
        SimpleAudioClipData clip = this.GetActiveClipByKey(key);
        if (clip != null)
        {
            clip.targetVolume = targetVolume;
        }
    }

    public SimpleAudioClipData GetActiveClipByKey(string key)
    {
        // Returns null for an unknown key. Every key-based setter here treats that as a no-op.
        if (activeAudioClips.FindIndex((item) => item.key == key) == -1)
        {
            return null;
        }

        return activeAudioClips.Find((item) => item.key == key);
    }

    #endregion

    #region StopAction

    public void StopAll()
    {
        // Destroys from the end because each call shrinks the list.
        int i = this.activeAudioClips.Count;
        while (--i > -1)
        {
            this.destroyClipData(this.activeAudioClips[i]);
        }
    }

    public void Stop(string key)
    {
        this.Stop(this.GetActiveClipByKey(key));
    }

    public void Stop(SimpleAudioClipData clipData)
    {
        // Hard stop: the clip is destroyed at once, but only if it is still in the list, so a
        // reference to an already disposed clip is ignored.
        if (clipData == null)
        {
            return;
        }

        if (this.activeAudioClips.Contains(clipData))
        {
            this.destroyClipData(clipData);
        }
    }

    /// <summary>
    /// Soft stop by changing the target volume to 0.
    /// </summary>
    public void Stop(string key, float fadeOutSpeed)
    {
        this.Stop(this.GetActiveClipByKey(key), fadeOutSpeed);
    }

    /// <summary>
    /// Soft stop by changing the target volume to 0.
    /// </summary>
    public void Stop(SimpleAudioClipData clipData, float fadeOutSpeed)
    {
        // Soft stop: Update fades the volume down at fadeOutSpeed and destroys the clip when it
        // reaches 0. A speed of 0 or below ends it on the next frame.
        if (clipData == null)
        {
            return;
        }

        clipData.targetVolume = 0f;
        clipData.fadeSpeed = fadeOutSpeed;
        clipData.killOnZeroVolume = true;
    }

    #endregion

    #region Pitch

    public void SetPitch(string key, float pitch)
    {
        SimpleAudioClipData clip = this.GetActiveClipByKey(key);
        if (clip != null)
        {
            clip.pitch = pitch;
        }
    }

    #endregion

    #region audioChannels

    public void SetAudioChannelVolume(int idx, float targetVolume, float fadeSpeed = 0f)
    {
        //Create a audioChannel if not exists.
        if (!this.audioChannels.ContainsKey(idx))
        {
            audioChannels.Add(idx, new SimpleAudioChannel(idx, targetVolume));
        }

        if (fadeSpeed > 0f)
        {
            //Fade over time to target volume
            this.audioChannels[idx].fadeSpeed = fadeSpeed;
            this.audioChannels[idx].targetVolume = targetVolume;
        }
        else
        {
            //Set idx to target volume
            this.audioChannels[idx].currentVolume = targetVolume;
            this.audioChannels[idx].targetVolume = targetVolume;
        }
    }

    public float GetAudioChannelVolume(int idx)
    {
        //Create a audioChannel if not exists.
        if (!this.audioChannels.ContainsKey(idx))
        {
            audioChannels.Add(idx, new SimpleAudioChannel(idx, 1f));
        }

        return this.audioChannels[idx].currentVolume;
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Removes the clip from the list, destroys the AudioSource's whole GameObject and flags the
    /// data as disposed, so holders of the reference can tell.
    /// </summary>
    private void destroyClipData(SimpleAudioClipData clipData)
    {
        if (clipData == null)
        {
            return;
        }

        if (this.activeAudioClips.Contains(clipData))
        {
            this.activeAudioClips.Remove(clipData);
        }

        if (clipData.source != null)
        {
            Destroy(clipData.source.gameObject);
        }
        clipData.isDisposed = true;
    }

    public override void DisposeAllResources()
    {
    }

    #endregion

    /// <summary>
    /// Stops every clip on the channel. fadeSpeed 0 destroys them now; any other value soft-stops
    /// them through Stop. Walks backwards because an immediate destroy removes the entry.
    /// </summary>
    public void KillSoundChannel(int audioChannelIdx, float fadeSpeed = 0f)
    {
        for (int i = activeAudioClips.Count - 1; i > -1; i--)
        {
            if (activeAudioClips[i].audioChannelIdx == audioChannelIdx)
            {
                if (fadeSpeed == 0f)
                {
                    destroyClipData(activeAudioClips[i]);
                }
                else
                {
                    Stop(activeAudioClips[i], fadeSpeed);
                }
            }
        }
    }

    #region Check for valid audio resource and (1)lowercase (2)closest match

    /// <summary>
    /// Lowercases the key and returns the first loader key that equals it, contains it, or is
    /// contained in it, checked per entry in enumeration order. A partial match can therefore win
    /// over a later exact one; returns null when nothing matches.
    /// </summary>
    public string FindClosestAvailableKey(string key)
    {
        key = key.ToLower();
        foreach (var kv in jitKeyPathRelations)
        {
            if (kv.Key == key)
            {
                return key;
            }
            if (kv.Key.Contains(key))
            {
                return kv.Key;
            }
            if (key.Contains(kv.Key))
            {
                return kv.Key;
            }
        }
        return null;
    }
    #endregion
}
