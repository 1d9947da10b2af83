/*
 * Plays the game's sound effects and two looping background sounds from one scene object, and
 * reuses AudioSource components instead of creating one per sound. init maps each AudioIds value
 * to a clip and a base volume. play takes a source from the pool and starts a one-shot sound.
 * Update moves sources from newSources to sources once they are playing, and returns finished ones
 * to the cache stack. The heartbeat and crowd loops each keep one dedicated source, and the mute
 * state is read from and written to SettingsStore.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or lazily by the instance getter, and cleared by OnDestroy only when it still
    /// points at this object.
    /// </summary>
    private static AudioManager _instance;

    public static AudioManager instance
    {
        get
        {
            if (_instance == null)
            {
                // The lazy lookup finds the scene object named "AudioManager" and runs init on it,
                // so audioList is built before the first play call.
                _instance = GameObject.Find("AudioManager").GetComponent<AudioManager>();
                _instance.init();
            }
            return _instance;
        }
    }
    
    public AudioClip ballBounce;
    public AudioClip buttonPress;
    public AudioClip dominated;
    public AudioClip crowdBackground;
    public AudioClip crowdBoo;
    public AudioClip crowdGoal;
    public AudioClip crowdGoal2;
    public AudioClip crowdNearMiss;
    public AudioClip crowdSpecial;
    public AudioClip heartbeat;
    public AudioClip ballHitPost;
    public AudioClip ballHitNet;
    public AudioClip ballKick;
    public AudioClip ballAirSwing;
    public AudioClip ballPass;
    public AudioClip ballHitDefender;
    public AudioClip refereeWhistle;


    /// <summary>
    /// Pairs a clip with the base volume that play multiplies by the caller's volume.
    /// </summary>
    struct AudioObject
    {
        public AudioClip clip;
        public float volume;

        public AudioObject(AudioClip clip, float volume)
        {
            this.clip = clip;
            this.volume = volume;
        }
    }

    /// <summary>
    /// Indexed by the integer value of AudioIds and built by init.
    /// </summary>
    AudioObject[] audioList;

    /// <summary>
    /// Holds one-shot sources that Update has seen playing, so only these are checked for having
    /// finished.
    /// </summary>
    List<AudioSource> sources;
    /// <summary>
    /// Holds one-shot sources that have been started but not yet seen playing by Update.
    /// </summary>
    List<AudioSource> newSources;
    /// <summary>
    /// Stopped sources waiting for reuse by getNewSource.
    /// </summary>
    Stack<AudioSource> cache;
    /// <summary>
    /// The two loop sources are taken from the pool once and kept; they are never pushed back onto
    /// cache.
    /// </summary>
    AudioSource heartbeatSource;
    AudioSource crowdSource;
    bool isMuted;

    void Awake()
    {
        sources = new List<AudioSource>();
        newSources = new List<AudioSource>();
        cache = new Stack<AudioSource>();
        
        // A second manager only logs an error, and it still becomes the instance in place of the
        // earlier one.
        if(_instance != null && _instance != this)
        {
            Debug.LogError("Instantiating a second AudioManager!");
        }
        
        _instance = this;
        _instance.init();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
        else
        {
            Debug.LogError("Destroying an AudioManager that isn't the instance!");
        }
    }

    public void init()
    {
        // The setting is stored as an int, where 1 means muted and any other value leaves sound
        // on.
        isMuted = SettingsStore.retrieveSetting<int>(SettingsIds.isMuted) == 1;
        // The size 17 gives one slot per clip assigned below, each addressed by its AudioIds
        // value, so a new id needs both a larger array and its own assignment.
        audioList = new AudioObject[17];
        audioList[(int) AudioIds.BallBounce] = new AudioObject(ballBounce, 1.0f);
        audioList[(int) AudioIds.ButtonPress] = new AudioObject(buttonPress, 1.0f);
        audioList[(int) AudioIds.CrowdBackground] = new AudioObject(crowdBackground, 1.0f);
        audioList[(int) AudioIds.CrowdBoo] = new AudioObject(crowdBoo, 1.0f);
        audioList[(int) AudioIds.CrowdGoal] = new AudioObject(crowdGoal, 1.0f);
        audioList[(int) AudioIds.CrowdGoal2] = new AudioObject(crowdGoal2, 1.0f);
        audioList[(int) AudioIds.CrowdNearMiss] = new AudioObject(crowdNearMiss, 1.0f);
        audioList[(int) AudioIds.CrowdSpecial] = new AudioObject(crowdSpecial, 1.0f);
        audioList[(int) AudioIds.Dominated] = new AudioObject(dominated, 1.0f);
        audioList[(int) AudioIds.Heartbeat] = new AudioObject(heartbeat, 1.0f);
        audioList[(int) AudioIds.BallHitPost] = new AudioObject(ballHitPost, 1.0f);
        audioList[(int) AudioIds.BallHitNet] = new AudioObject(ballHitNet, 1.0f);
        audioList[(int) AudioIds.BallKick] = new AudioObject(ballKick, 1.0f);
        audioList[(int) AudioIds.BallAirSwing] = new AudioObject(ballAirSwing, 1.0f);
        audioList[(int) AudioIds.BallPass] = new AudioObject(ballPass, 1.0f);
        audioList[(int) AudioIds.BallHitDefender] = new AudioObject(ballHitDefender, 1.0f);
        audioList[(int) AudioIds.RefWhistle] = new AudioObject(refereeWhistle, 1.0f);
    }

    public void toggleMute()
    {
        isMuted = !isMuted;
        SettingsStore.storeSetting(SettingsIds.isMuted, isMuted ? 1 : 0);

        // Loops are silenced through volume rather than stopped, so a loop that is still playing
        // becomes audible again as soon as sound is turned back on.
        if (heartbeatSource != null)
        {
            heartbeatSource.volume = isMuted ? 0.0f : audioList[(int)AudioIds.Heartbeat].volume;
        }

        if (crowdSource != null)
        {
            crowdSource.volume = isMuted ? 0.0f : audioList[(int)AudioIds.CrowdBackground].volume;
        }

        // Only muting does any work here: every one-shot in either list is stopped and pooled.
        // Unmuting starts nothing.
        if (isMuted)
        {
            foreach(AudioSource audioSource in sources)
            {
                audioSource.Stop();
                cacheSource(audioSource);
            }
            sources.Clear ();
            
            foreach(AudioSource audioSource in newSources)
            {
                audioSource.Stop();
                cacheSource(audioSource);
            }
            newSources.Clear();
        }
        
        // Records the new state as "off" or "on" in an analytics event.
        var logEvent = "Sound toggle";
        var parameters = new Dictionary<string, string>();
        parameters.Add("soundToggle", isMuted ? "off" : "on");
        FlurryAnalytics.logEventWithParameters(logEvent, parameters, false);
    }

    public void play(AudioIds audioId)
    {
        if(isMuted) return;

        play(audioId, 1.0f);
    }

    /// <summary>
    /// Example: play(AudioIds.BallKick, 0.5f) gives a source volume of 0.5 × 1.0 = 0.5. The source
    /// goes into newSources so that Update cannot recycle it before playback has started.
    /// </summary>
    public void play(AudioIds audioId, float volume)
    {
        if(isMuted) return;
        
        AudioObject audioObject = audioList[(int) audioId];
        AudioSource audioSource = getNewSource();
        audioSource.loop = false;
        audioSource.volume = volume * audioObject.volume;
        audioSource.clip = audioObject.clip;
        audioSource.Play();
        newSources.Add(audioSource);
    }

    /// <summary>
    /// Repeated calls reuse the same source. Volume is set only when the source is created, and
    /// after that toggleMute keeps it in step with the mute state.
    /// </summary>
    public void startHeartbeat()
    {
        if (heartbeatSource == null)
        {
            AudioObject audioObject = audioList[(int) AudioIds.Heartbeat];
            heartbeatSource = getNewSource();
            heartbeatSource.loop = true;
            heartbeatSource.clip = audioObject.clip;
            heartbeatSource.volume = isMuted ? 0.0f : audioObject.volume;
        }
        heartbeatSource.Play();
    }

    public void stopHeartbeat()
    {
        if (heartbeatSource != null)
        {
            heartbeatSource.Stop();
        }
    }

    /// <summary>
    /// Works like startHeartbeat, but for the crowd background loop.
    /// </summary>
    public void startCrowd()
    {
        if (crowdSource == null)
        {
            AudioObject audioObject = audioList[(int)AudioIds.CrowdBackground];
            crowdSource = getNewSource();
            crowdSource.loop = true;
            crowdSource.clip = audioObject.clip;
            crowdSource.volume = isMuted ? 0.0f : audioObject.volume;
        }
        crowdSource.Play();
    }

    public void stopCrowd()
    {
        if (crowdSource != null)
        {
            crowdSource.Stop();
        }
    }

    void Update()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
        // A source that is no longer playing is stopped and returned to the pool.
        for (int i = sources.Count - 1; i >= 0; i--)
        {
            AudioSource audioSource = sources[i];
            if (!audioSource.isPlaying)
            {
                audioSource.Stop();
                cacheSource(audioSource);
                sources.RemoveAt(i);
            }
        }

        // A source moves into sources only once it reports isPlaying, so a sound is checked for
        // having ended only after it has been seen running.
        for (int i = newSources.Count - 1; i >= 0; i--)
        {
            AudioSource audioSource = newSources[i];
            if (audioSource.isPlaying)
            {
                sources.Add(audioSource);
                newSources.RemoveAt(i);
            }
        }
    }
    
    /// <summary>
    /// Pops the most recently cached source. Otherwise it creates a child object under the manager,
    /// so new sources are destroyed along with the manager.
    /// </summary>
    AudioSource getNewSource()
    {
        if (cache.Count > 0)
        {
            return cache.Pop();
        }
        
        GameObject go = new GameObject("audioSource");
        go.transform.parent = transform;
        AudioSource audioSource = go.AddComponent<AudioSource>();
        return audioSource;
    }
    
    /// <summary>
    /// Clears loop and clip so a reused source carries nothing from the previous sound. Volume is
    /// left as it was, because play and the loop starters set it themselves.
    /// </summary>
    void cacheSource(AudioSource audioSource)
    {
        audioSource.loop = false;
        audioSource.clip = null;
        cache.Push(audioSource);
    }
}
