/*
 * Plays music, sound effects and voice-over through static methods that all route through one
 * AudioManager component found or created on demand. Names are turned into clips by
 * GetAudioSourceByName, which reserves a free AudioSource and fills it from the clip cache,
 * Resources or an asset bundle. Play and PlayLoop keep sounds in soundPools and reuse an entry
 * whose clip name and type match. Enqueue builds audioQueue, which PlayQueuedSounds plays head
 * first while WaitForFinishedPlaying advances it. Volumes are static, clamped to 0..1, saved in
 * PlayerPrefs under keys prefixed by the game key, and multiplied by the master volume when
 * applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALNETRO;

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Middle part of every PlayerPrefs key: the full key is game key + this + "_master", "_music",
    /// "_sfx" or "_vo".
    /// </summary>
    public const string AUDIO_KEY = "audio_key";

    /// <summary>
    /// When true, Play, PlayLoop and PlayAndAddSound return -1 without playing, and
    /// PlayQueuedSounds returns at once; Enqueue still adds entries.
    /// </summary>
    public static bool isAudioOFF = false;

    [ExecuteInEditMode]
    private static GameObject _audioObject = null;

    /// <summary>
    /// Adds a GameObject holding the component unless Create has already made one; the new
    /// component's Awake then clears audio and loads stored volumes.
    /// </summary>
    public static void Create() {
        if (_audioObject == null) {
            _audioObject = new GameObject("AudioManager");
            _audioObject.AddComponent<AudioManager>();
        }
    }

    /// <summary>
    /// Sounds played one after another; index 0 is the entry playing or next to play.
    /// </summary>
    private List<Sound> audioQueue = new List<Sound>();
    /// <summary>
    /// Every AudioSource this manager added to its GameObject; a source whose clip is null is free
    /// for reuse.
    /// </summary>
    private List<AudioSource> audioSources = new List<AudioSource>();
    /// <summary>
    /// Sounds started by Play and PlayLoop, kept so later calls can restart, pause, stop or
    /// revolume them.
    /// </summary>
    private List<Sound> soundPools = new List<Sound>();

    private static AudioManager _instance;

    /// <summary>
    /// Lazily finds an AudioManager in the scene, or builds a new host object if there is none;
    /// each static method goes through this, so any call creates the manager when needed.
    /// </summary>
    public static AudioManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (_instance == null) {
                    _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                }
            }
            return _instance;
        }
    }

    private static string _gameKey = string.Empty;
    /// <summary>
    /// Master volume saved by Mute for UnMute; -1 means nothing saved yet.
    /// </summary>
    private static float _masterVolumeOld = -1;
    private static float _masterVolume = 1;

    /// <summary>
    /// The setter clamps before saving, so assigning 1.4 stores and returns 1, and -0.2 gives 0.
    /// </summary>
    public static float MasterVolume {
        get {
            return _masterVolume;
        }
        set {
            _masterVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_master", MasterVolume);
        }
    }

    private static float _musicVolume = 1;

    /// <summary>
    /// The getter reports 0 while either capture flag is on; the stored field keeps its own value.
    /// </summary>
    public static float MusicVolume {
        get {
            if (ExclusiveConstants.CAPTURE_APP_PREVIEW_MODE || ExclusiveConstants.CAPTURE_CROSS_PROMO_MODE) {
                return 0f;
            }
            return _musicVolume;
        }
        set {
            _musicVolume = Mathf.Clamp01(value);
            // The value saved is read back through the getter, so while a capture flag forces 0
            // the preference written is 0, not the clamped value just set.
            PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_music", MusicVolume);
        }
    }

    private static float _soundEffectsVolume = 1;

    /// <summary>
    /// Only the cross-promo capture flag silences effects here; the app-preview flag affects music
    /// alone.
    /// </summary>
    public static float SoundEffectsVolume {
        get {
            if (ExclusiveConstants.CAPTURE_CROSS_PROMO_MODE) {
                return 0f;
            }
            return _soundEffectsVolume;
        }
        set {
            _soundEffectsVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_sfx", SoundEffectsVolume);
        }
    }

    private static float _voiceOverVolume = 1;

    /// <summary>
    /// Voice-over has no capture override; the getter always returns the stored value.
    /// </summary>
    public static float VoiceOverVolume {
        get {
            return _voiceOverVolume;
        }
        set {
            _voiceOverVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_vo", VoiceOverVolume);
        }
    }

    /// <summary>
    /// Stores the game key first so that the four reads below, and every later save, use keys
    /// carrying that prefix; a missing key reads as 1, and each setter clamps and rewrites it.
    /// </summary>
    public static void Init(string gameKey) {
        _gameKey = gameKey;
        MasterVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_master", 1);
        MusicVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_music", 1);
        SoundEffectsVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_sfx", 1);
        VoiceOverVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_vo", 1);
    }

    /// <summary>
    /// Saves the level only when it is above zero, so muting twice keeps the first saved level
    /// instead of 0; the field is written directly, but UpdateVolumes then saves master volume 0 to
    /// PlayerPrefs.
    /// </summary>
    public static void Mute() {
        Debug.Log("MUTE");
        if (_masterVolume > 0) {
            _masterVolumeOld = _masterVolume;
            _masterVolume = 0f;
        }
        UpdateVolumes();
    }

    /// <summary>
    /// With nothing saved, or a saved level of 0 or less, the volume becomes 1; for example, Mute
    /// at 0.6 then UnMute restores 0.6, while UnMute without an earlier Mute sets 1.
    /// </summary>
    public static void UnMute() {
        Debug.Log("UNMUTE");
        if (_masterVolumeOld <= 0) {
            _masterVolumeOld = 1f;
        }
        _masterVolume = _masterVolumeOld;
        UpdateVolumes();
    }

    /// <summary>
    /// Asks each pooled and queued Sound to recompute its volume, then saves all four levels;
    /// sources started by PlayAndAddSound sit in neither list and keep the volume set when they
    /// began.
    /// </summary>
    public static void UpdateVolumes() {
        foreach (Sound sound in Instance.soundPools) {
            if (sound != null) {
                sound.UpdateVolume();
            }
        }
        foreach (Sound sound in Instance.audioQueue) {
            if (sound != null) {
                sound.UpdateVolume();
            }
        }
        PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_master", MasterVolume);
        PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_music", MusicVolume);
        PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_sfx", SoundEffectsVolume);
        PlayerPrefs.SetFloat(_gameKey + AUDIO_KEY + "_vo", VoiceOverVolume);
    }

    /// <summary>
    /// Set by the parameterless Pause and cleared by both Resume overloads; while true,
    /// WaitForFinishedPlaying holds the queue on its current entry.
    /// </summary>
    private bool IsPaused { set; get; }

    /// <summary>
    /// Folder prefixes are joined to the file name with no separator added, so "Music/" + "intro"
    /// gives "Music/intro".
    /// </summary>
    public string musicFolder = string.Empty;
    public string sfxFolder = string.Empty;
    public string voFolder = string.Empty;

    /// <summary>
    /// Searched by bare clip name only after every Resources path fails.
    /// </summary>
    public AssetBundle bundle;
    /// <summary>
    /// Clips found so far, searched first by bare name; OnDestroy unloads each one.
    /// </summary>
    public List<AudioClip> loadedSounds = new List<AudioClip>();

    /// <summary>
    /// Stops and detaches clips from pooled, queued and all added sources, then unloads each cached
    /// clip and sets loadedSounds to null.
    /// </summary>
    void OnDestroy() {
        foreach (var item in soundPools) {
            if (item.audioSource != null) {
                item.audioSource.Stop();
                item.audioSource.clip = null;
            }
        }
        soundPools.Clear();

        foreach (Sound item in audioQueue) {
            if (item.audioSource != null) {
                item.audioSource.Stop();
                item.audioSource.clip = null;
            }
        }
        audioQueue.Clear();

        foreach (var item in audioSources) {
            if (item != null) {
                item.Stop();
                item.clip = null;
            }
        }
        audioSources.Clear();

        if (loadedSounds != null) {
            for (int i = 0; i < loadedSounds.Count; i++) {
                Resources.UnloadAsset(loadedSounds[i]);
            }
            loadedSounds = null;
        }
    }

    // Use this for initialization
    void Awake() {
        // Stops and empties every list and destroys added sources before the stored volumes are
        // read with the current game key.
        ClearAudio();
        MasterVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_master", 1);
        MusicVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_music", 1);
        SoundEffectsVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_sfx", 1);
        VoiceOverVolume = PlayerPrefs.GetFloat(_gameKey + AUDIO_KEY + "_vo", 1);
    }

    /// <summary>
    /// Backgrounding the app pauses every playing pooled or queued sound; returning resumes only
    /// those that pause marked.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause) {
            Pause();
        } else {
            Resume();
        }
    }

    /// <summary>
    /// Marks and pauses only sounds of the given type that are playing now; IsPaused is left as is,
    /// but a paused queue head still holds the queue through its own isPause flag.
    /// </summary>
    public static void Pause(SoundType soundType) {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                // Entries with no source or clip are skipped, which includes queue heads whose
                // clip WaitForFinishedPlaying has already cleared.
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.soundPools[i].audioSource.isPlaying && Instance.soundPools[i].soundType == soundType) {
                    Instance.soundPools[i].isPause = true;
                    Instance.soundPools[i].audioSource.Pause();
                }
            }
        }
        if (Instance.audioQueue.Count > 0) {
            for (int i = 0; i < Instance.audioQueue.Count; i++) {
                if (Instance.audioQueue[i] == null || Instance.audioQueue[i].audioSource == null || Instance.audioQueue[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.audioQueue[i].audioSource.isPlaying && Instance.audioQueue[i].soundType == soundType) {
                    Instance.audioQueue[i].isPause = true;
                    Instance.audioQueue[i].audioSource.Pause();
                }
            }
        }
    }

    /// <summary>
    /// Marks each playing sound with isPause so Resume knows which ones to restart, then sets
    /// IsPaused to hold the queue.
    /// </summary>
    public static void Pause() {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.soundPools[i].audioSource.isPlaying) {
                    Instance.soundPools[i].isPause = true;
                    Instance.soundPools[i].audioSource.Pause();
                }
            }
        }
        if (Instance.audioQueue.Count > 0) {
            for (int i = 0; i < Instance.audioQueue.Count; i++) {
                if (Instance.audioQueue[i] == null || Instance.audioQueue[i].audioSource == null || Instance.audioQueue[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.audioQueue[i].audioSource.isPlaying) {
                    Instance.audioQueue[i].isPause = true;
                    Instance.audioQueue[i].audioSource.Pause();
                }
            }
        }
        Instance.IsPaused = true;
    }

    /// <summary>
    /// Restarts only entries that a Pause call marked and that match the type, yet clears IsPaused
    /// for the whole manager even if other types stay paused.
    /// </summary>
    public static void Resume(SoundType soundType) {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                // Sounds that were stopped rather than paused have isPause false and stay silent.
                if (Instance.soundPools[i].isPause && Instance.soundPools[i].soundType == soundType) {
                    Instance.soundPools[i].isPause = false;
                    Instance.soundPools[i].audioSource.Play();
                }
            }
        }
        if (Instance.audioQueue.Count > 0) {
            for (int i = 0; i < Instance.audioQueue.Count; i++) {
                if (Instance.audioQueue[i] == null || Instance.audioQueue[i].audioSource == null || Instance.audioQueue[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.audioQueue[i].isPause && Instance.audioQueue[i].soundType == soundType) {
                    Instance.audioQueue[i].isPause = false;
                    Instance.audioQueue[i].audioSource.Play();
                }
            }
        }
        Instance.IsPaused = false;
    }

    /// <summary>
    /// Restarts each marked entry in both lists and releases the queue by clearing IsPaused.
    /// </summary>
    public static void Resume() {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.soundPools[i].isPause) {
                    Instance.soundPools[i].isPause = false;
                    Instance.soundPools[i].audioSource.Play();
                }
            }
        }
        if (Instance.audioQueue.Count > 0) {
            for (int i = 0; i < Instance.audioQueue.Count; i++) {
                if (Instance.audioQueue[i] == null || Instance.audioQueue[i].audioSource == null || Instance.audioQueue[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.audioQueue[i].isPause) {
                    Instance.audioQueue[i].isPause = false;
                    Instance.audioQueue[i].audioSource.Play();
                }
            }
        }
        Instance.IsPaused = false;
    }

    /// <summary>
    /// Returns the clip name, not a path, of the first pooled music that is both playing and
    /// looping, or an empty string when none is; queued sounds are not checked.
    /// </summary>
    public static string PathOfCurrentLoopPlaying() {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.soundPools[i].audioSource.isPlaying && Instance.soundPools[i].soundType == SoundType.MUSIC && Instance.soundPools[i].audioSource.loop) {
                    return Instance.soundPools[i].audioSource.clip.name;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Compares against clip.name, so the argument must be the bare name: "Music/intro" never
    /// matches a clip named "intro".
    /// </summary>
    public static bool IsPlaying(string filename, SoundType type) {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.soundPools[i].audioSource.clip.name == filename && Instance.soundPools[i].audioSource.isPlaying && Instance.soundPools[i].soundType == type) {
                    return true;
                }
            }
        }
        if (Instance.audioQueue.Count > 0) {
            for (int i = 0; i < Instance.audioQueue.Count; i++) {
                if (Instance.audioQueue[i] == null || Instance.audioQueue[i].audioSource == null || Instance.audioQueue[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.audioQueue[i].audioSource.clip.name == filename && Instance.audioQueue[i].audioSource.isPlaying && Instance.audioQueue[i].soundType == type) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True as soon as any pooled or queued sound of the type is playing; paused sounds count as
    /// not playing.
    /// </summary>
    public static bool IsPlaying(SoundType type) {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.soundPools[i].audioSource.isPlaying && Instance.soundPools[i].soundType == type) {
                    return true;
                }
            }
        }
        if (Instance.audioQueue.Count > 0) {
            for (int i = 0; i < Instance.audioQueue.Count; i++) {
                if (Instance.audioQueue[i] == null || Instance.audioQueue[i].audioSource == null || Instance.audioQueue[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.audioQueue[i].audioSource.isPlaying && Instance.audioQueue[i].soundType == type) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same search as above without the type filter.
    /// </summary>
    public static bool IsPlaying() {
        if (Instance.soundPools.Count > 0) {
            for (int i = 0; i < Instance.soundPools.Count; i++) {
                if (Instance.soundPools[i] == null || Instance.soundPools[i].audioSource == null || Instance.soundPools[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.soundPools[i].audioSource.isPlaying) {
                    return true;
                }
            }
        }
        if (Instance.audioQueue.Count > 0) {
            for (int i = 0; i < Instance.audioQueue.Count; i++) {
                if (Instance.audioQueue[i] == null || Instance.audioQueue[i].audioSource == null || Instance.audioQueue[i].audioSource.clip == null) {
                    continue;
                }
                if (Instance.audioQueue[i].audioSource.isPlaying) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Stopping all coroutines also ends queue advancing, fades and pending done callbacks; the
    /// pooled sources keep their clips, so AvailableSource does not hand them out again until
    /// ClearAudio clears them.
    /// </summary>
    public static void StopAndClearSoundPools() {
        Instance.StopAllCoroutines();
        foreach (Sound sound in Instance.soundPools) {
            if (sound.audioSource != null) {
                sound.audioSource.Stop();
            }
        }
        Instance.soundPools.Clear();
    }

    /// <summary>
    /// Pooled sounds of the type are stopped but stay in the pool for reuse; queued sounds of the
    /// type are removed.
    /// </summary>
    public static void StopSoundOfType(SoundType type) {
        foreach (Sound sound in Instance.soundPools) {
            if (sound.soundType == type && sound.audioSource != null) {
                sound.audioSource.Stop();
            }
        }
        StopAndClearQueueByType(type);
    }

    /// <summary>
    /// Pooled sounds only, matched by bare clip name regardless of type; queued sounds keep
    /// playing.
    /// </summary>
    public static void StopSound(string filename) {
        foreach (Sound sound in Instance.soundPools) {
            if (sound.audioSource != null && sound.audioSource.clip != null && sound.audioSource.clip.name == filename) {
                sound.audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// After the pools and queue are emptied, each added AudioSource component is destroyed and the
    /// list cleared, so the next AvailableSource call adds a fresh source.
    /// </summary>
    public static void ClearAudio() {
        Instance.StopAllCoroutines();

        StopAndClearSoundPools();
        StopAndClearQueue();

        foreach (var item in Instance.audioSources) {
            if (item != null) {
                item.Stop();
                item.clip = null;
                Destroy(item);
            }
        }
        Instance.audioSources.Clear();
    }

    /// <summary>
    /// Volume is master × category × modifier; for example 0.8 × 0.5 × 1 gives 0.4. Any other type
    /// leaves the source volume unchanged.
    /// </summary>
    private static void AdjustSoundVolume(SoundType soundType, AudioSource audioSource, float volumeModifier) {
        switch (soundType) {
            case SoundType.MUSIC:
                audioSource.volume = MasterVolume * MusicVolume * volumeModifier;
                break;
            case SoundType.SFX:
                audioSource.volume = MasterVolume * SoundEffectsVolume * volumeModifier;
                break;
            case SoundType.VO:
                audioSource.volume = MasterVolume * VoiceOverVolume * volumeModifier;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays on a newly reserved source that joins neither soundPools nor audioQueue;
    /// WaitForDonePlayingRemoveSound destroys that AudioSource component after one clip length.
    /// Returns the clip length in seconds, or -1 when audio is off or no clip is found.
    /// </summary>
    public static float PlayAndAddSound(string fileName, SoundType soundType, float volumeModifier = 1, OnDonePlaying onDonePlaying = null, bool ignoreTimescaleForCallback = false,
                bool fadeIn = false, bool fadeOut = false, float fadeInTime = 2f, float fadeOutTime = 2f) {
        if (isAudioOFF) {
            return -1;
        }

        var audioSource = GetAudioSourceByName(fileName);
        if (audioSource == null) {
            return -1;
        }

        switch (soundType) {
            case SoundType.MUSIC:
                if (audioSource.isPlaying) {
                    return audioSource.clip.length;
                } else {
                    audioSource.Stop();
                }
                audioSource.volume = MasterVolume * MusicVolume * volumeModifier;
                break;
            case SoundType.SFX:
                audioSource.volume = MasterVolume * SoundEffectsVolume * volumeModifier;
                break;
            case SoundType.VO:
                audioSource.volume = MasterVolume * VoiceOverVolume * volumeModifier;
                break;
            default:
                break;
        }

        // The Sound exists only so the fades and the done callback can reach this source.
        var sound = new Sound(audioSource, soundType, audioSource.volume, onDonePlaying);
        // Timing starts now, before Play, and runs for one clip length whatever fades or pauses
        // follow.
        Instance.StartCoroutine(Instance.WaitForDonePlayingRemoveSound(sound, ignoreTimescaleForCallback));

        // Sets the Sound's modifier to 0 and calls UpdateVolume before Play, then FadeInSound
        // raises it to 1 over fadeInTime.
        if (fadeIn) {
            sound.volumeModifier = 0f;
            sound.UpdateVolume();
            Instance.StartCoroutine(Instance.FadeInSound(sound, fadeInTime));
        }

        // FadeOutSound waits until fadeOutTime seconds before the clip's end, then lowers the
        // modifier to 0.
        if (fadeOut) {
            Instance.StartCoroutine(Instance.FadeOutSound(sound, fadeOutTime));
        }

        if (audioSource != null && audioSource.clip != null) {
            audioSource.Play();
            return audioSource.clip.length;
        }
        return -1;
    }

    // usePool false plays the sound on a source of its own, outside the pool that Pause, Resume and the volumes manage.
    public static float Play(string fileName, SoundType soundType = SoundType.SFX, float volumeModifier = 1, OnDonePlaying onDonePlaying = null, bool ignoreTimescaleForCallback = false,
                bool fadeIn = false, bool fadeOut = false, float fadeInTime = 2f, float fadeOutTime = 2f, float pitch = 1, bool usePool = true) {
        // The non-pooled path drops the pitch argument, since PlayAndAddSound takes none.
        if (!usePool) {
            return PlayAndAddSound(fileName, soundType, volumeModifier, onDonePlaying, ignoreTimescaleForCallback, fadeIn, fadeOut, fadeInTime, fadeOutTime);
        }
        if (isAudioOFF) {
            return -1;
        }

        //Removes up all until last / char from the current string to give us exact file name.
        string[] arr = fileName.Split('/');
        // Pool entries are matched by bare clip name, so "Audio/Sfx/click" is looked up as
        // "click".
        string clipName = arr.Last();

        //If there is already a sound file existing with the same name, in that case we shouldn't
        //Start playing the sound. Just reset its play position back to zero.
        if (Instance.soundPools.Count > 0) {
            foreach (Sound sound in Instance.soundPools) {
                if (sound.audioSource == null || sound.audioSource.clip == null) {
                    continue;
                }
                if (sound.audioSource.clip.name == clipName && sound.soundType == soundType) {
                    // Music already playing is not restarted: only the callback is replaced and a
                    // new waiter started, and the full clip length is returned even though part
                    // has played. Both waiters read onDonePlaying when they finish, so an earlier
                    // waiter also calls the new callback.
                    if (sound.audioSource.isPlaying && soundType == SoundType.MUSIC) {
                        sound.onDonePlaying = onDonePlaying;
                        Instance.StartCoroutine(Instance.WaitForDonePlaying(sound, ignoreTimescaleForCallback));
                        return sound.audioSource.clip.length;
                    } else {
                        // Stopped music, and every SFX or VO match, is played again; music is
                        // stopped first so it starts from the beginning.
                        if (soundType == SoundType.MUSIC) {
                            sound.audioSource.Stop();
                        }

                        sound.onDonePlaying = onDonePlaying;
                        Instance.StartCoroutine(Instance.WaitForDonePlaying(sound, ignoreTimescaleForCallback));
                        // Volume is recomputed from the current settings and this call's modifier,
                        // replacing whatever the entry had before.
                        AdjustSoundVolume(soundType, sound.audioSource, volumeModifier);

                        if (fadeIn) {
                            sound.volumeModifier = 0f;
                            sound.UpdateVolume();
                            Instance.StartCoroutine(Instance.FadeInSound(sound, fadeInTime));
                        }

                        if (fadeOut) {
                            Instance.StartCoroutine(Instance.FadeOutSound(sound, fadeOutTime));
                        }

                        // Pitch stays on the source and applies to its later plays too.
                        sound.audioSource.pitch = pitch;

                        // PlayOneShot adds a new playback without ending one still running, so
                        // rapid repeats of the same effect overlap on one source.
                        sound.audioSource.PlayOneShot(sound.audioSource.clip);
                        return sound.audioSource.clip.length;
                    }
                }
            }
        }

        //These are the filenames which are not in the Sound Pool, So just treat them as new files
        var audioSource = GetAudioSourceByName(fileName);

        // No pooled entry matched, so a source is reserved and loaded as in PlayAndAddSound.
        if (audioSource == null) {
            return -1;
        }

        switch (soundType) {
            case SoundType.MUSIC:
                if (audioSource.isPlaying) {
                    return audioSource.clip.length;
                } else {
                    audioSource.Stop();
                }
                audioSource.volume = MasterVolume * MusicVolume * volumeModifier;
                break;
            case SoundType.SFX:
                audioSource.volume = MasterVolume * SoundEffectsVolume * volumeModifier;
                break;
            case SoundType.VO:
                audioSource.volume = MasterVolume * VoiceOverVolume * volumeModifier;
                break;
            default:
                break;
        }

        Sound newSound = new Sound(audioSource, soundType, audioSource.volume, onDonePlaying);
        // Pooling the new sound makes later calls with the same name and type take the reuse
        // branch above instead of reserving another source.
        Instance.soundPools.Add(newSound);

        // Last() is the Sound just added.
        Instance.StartCoroutine(Instance.WaitForDonePlaying(Instance.soundPools.Last(), ignoreTimescaleForCallback));

        if (fadeIn) {
            newSound.volumeModifier = 0f;
            newSound.UpdateVolume();
            Instance.StartCoroutine(Instance.FadeInSound(newSound, fadeInTime));
        }

        if (fadeOut) {
            Instance.StartCoroutine(Instance.FadeOutSound(newSound, fadeOutTime));
        }

        if (audioSource != null && audioSource.clip != null) {
            audioSource.Play();
            return audioSource.clip.length;
        }
        return -1;
    }

    /// <summary>
    /// Same lookup and reuse as Play, but the source loops and no done callback or fade-out is set
    /// up; the return value is the length of one pass in seconds, or -1 on failure.
    /// </summary>
    public static float PlayLoop(string fileName, SoundType soundType, float volumeModifier = 1, bool fadeIn = false, float fadeInTime = 2f) {
        if (isAudioOFF) {
            return -1;
        }

        string[] arr = fileName.Split('/');
        string clipName = arr.Last();
        if (Instance.soundPools.Count > 0) {
            foreach (Sound sound in Instance.soundPools) {
                if (sound.audioSource == null || sound.audioSource.clip == null) {
                    continue;
                }
                if (sound.audioSource.clip.name == clipName && sound.soundType == soundType) {
                    // Music already playing is switched to looping without a restart.
                    if (sound.audioSource.isPlaying && soundType == SoundType.MUSIC) {
                        sound.audioSource.loop = true;
                        return sound.audioSource.clip.length;
                    } else {
                        // Otherwise loop is set and Play restarts the source from the start.
                        sound.audioSource.loop = true;

                        if (soundType == SoundType.MUSIC) {
                            sound.audioSource.Stop();
                        }

                        AdjustSoundVolume(soundType, sound.audioSource, volumeModifier);

                        if (fadeIn) {
                            sound.volumeModifier = 0f;
                            sound.UpdateVolume();
                            Instance.StartCoroutine(Instance.FadeInSound(sound, fadeInTime));
                        }

                        sound.audioSource.Play();
                        return sound.audioSource.clip.length;
                    }
                }
            }
        }

        var audioSource = GetAudioSourceByName(fileName);

        if (audioSource == null) {
            return -1;
        }

        // Set before Play so even the first pass repeats.
        audioSource.loop = true;

        switch (soundType) {
            case SoundType.MUSIC:
                if (audioSource.isPlaying) {
                    return audioSource.clip.length;
                } else {
                    audioSource.Stop();
                }
                audioSource.volume = MasterVolume * MusicVolume * volumeModifier;
                break;
            case SoundType.SFX:
                audioSource.volume = MasterVolume * SoundEffectsVolume * volumeModifier;
                break;
            case SoundType.VO:
                audioSource.volume = MasterVolume * VoiceOverVolume * volumeModifier;
                break;
            default:
                break;
        }

        // The null callback means no waiter is started for looping sounds.
        Sound newSound = new Sound(audioSource, soundType, audioSource.volume, null);
        Instance.soundPools.Add(newSound);

        if (fadeIn) {
            newSound.volumeModifier = 0f;
            newSound.UpdateVolume();
            Instance.StartCoroutine(Instance.FadeInSound(newSound, fadeInTime));
        }

        if (audioSource != null && audioSource.clip != null) {
            audioSource.Play();
            return audioSource.clip.length;
        }
        return -1;
    }

    /// <summary>
    /// Waits one clip length from now, then calls the Sound's current callback once. The real-time
    /// branch polls every frame and ignores Time.timeScale; WaitForSeconds is scaled, so a
    /// timeScale of 0 delays the callback.
    /// </summary>
    IEnumerator WaitForDonePlaying(Sound sound, bool ignoreTimescaleForCallback) {
        if (ignoreTimescaleForCallback) {
            ignoreTimescaleForCallback = false;
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + sound.audioSource.clip.length) {
                yield return null;
            }
        } else {
            yield return new WaitForSeconds(sound.audioSource.clip.length);
        }

        if (sound.onDonePlaying != null) {
            sound.onDonePlaying();
        }
    }

    /// <summary>
    /// Same wait as WaitForDonePlaying, then destroys the AudioSource component before the callback
    /// runs. The destroyed entry remains in audioSources but compares equal to null, so
    /// AvailableSource skips it.
    /// </summary>
    IEnumerator WaitForDonePlayingRemoveSound(Sound sound, bool ignoreTimescaleForCallback) {
        if (ignoreTimescaleForCallback) {
            ignoreTimescaleForCallback = false;
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + sound.audioSource.clip.length) {
                yield return null;
            }
        } else {
            yield return new WaitForSeconds(sound.audioSource.clip.length);
        }

        Destroy(sound.audioSource);

        if (sound.onDonePlaying != null) {
            sound.onDonePlaying();
        }
    }

    /// <summary>
    /// Starts the head if idle and replaces the watcher; stopping the named coroutine first keeps a
    /// single watcher, so calling this twice does not skip an entry.
    /// </summary>
    public static void PlayQueuedSounds() {
        if (Instance.audioQueue.Count <= 0 || isAudioOFF) {
            return;
        }

        if (!Instance.audioQueue[0].audioSource.isPlaying) {
            Instance.audioQueue[0].audioSource.Play();
        }
        Instance.StopCoroutine("WaitForFinishedPlaying");
        Instance.StartCoroutine("WaitForFinishedPlaying");
    }

    /// <summary>
    /// Only appends; nothing plays until PlayQueuedSounds. The modifier is passed as the Sound's
    /// third argument and the source volume is not set here.
    /// </summary>
    public static void Enqueue(string fileName, SoundType soundType, float volumeModifier = 1, OnDonePlaying onDonePlaying = null) {
        var audioSource = GetAudioSourceByName(fileName);

        if (audioSource == null) {
            return;
        }

        Instance.audioQueue.Add(new Sound(audioSource, soundType, volumeModifier, onDonePlaying));
    }

    /// <summary>
    /// Appends a gap of duration seconds using a generated mono clip at 44100 Hz; 1.5 seconds gives
    /// 66150 samples. The Sound gets 0 as its third argument.
    /// </summary>
    public static void Enqueue(float duration, SoundType soundType, OnDonePlaying onDonePlaying = null) {
        AudioSource audioSource = AvailableSource();

        if (audioSource == null) {
            return;
        }

        audioSource.clip = AudioClip.Create("<PAUSE>", (int)(44100 * duration), 1, 44100, true);

        Instance.audioQueue.Add(new Sound(audioSource, soundType, 0f, onDonePlaying));
    }

    /// <summary>
    /// Sums full clip lengths, including the head however far it has played; a 2 s clip and a 1.5 s
    /// gap give 3.5 s.
    /// </summary>
    public static float QueueDuration() {
        float duration = 0f;
        foreach (Sound sound in Instance.audioQueue) {
            duration += sound.audioSource.clip.length;
        }

        return duration;
    }

    /// <summary>
    /// The watcher is stopped and not restarted, so remaining entries wait until PlayQueuedSounds
    /// is called again.
    /// </summary>
    public static void StopAndClearQueueByType(SoundType type) {
        Instance.StopCoroutine("WaitForFinishedPlaying");

        if (Instance.audioQueue.Count <= 0) {
            return;
        }

        foreach (Sound sound in Instance.audioQueue) {
            if (sound.soundType == type) {
                if (sound.audioSource.isPlaying) {
                    sound.audioSource.Stop();
                }
                // Clearing the clip frees the source for AvailableSource and marks the entry for
                // removal below.
                sound.audioSource.clip = null;
            }
        }

        // Removes every entry whose clip is null, not only those of the given type.
        Instance.audioQueue.RemoveAll(item => item.audioSource.clip == null);
    }

    /// <summary>
    /// Only the head can be playing, so only its source is stopped; clearing every clip returns all
    /// queued sources to the free set.
    /// </summary>
    public static void StopAndClearQueue() {
        Instance.StopCoroutine("WaitForFinishedPlaying");

        if (Instance.audioQueue.Count <= 0) {
            return;
        }

        Instance.audioQueue[0].audioSource.Stop();
        foreach (Sound sound in Instance.audioQueue) {
            sound.audioSource.clip = null;
        }
        Instance.audioQueue.Clear();
    }

    /// <summary>
    /// Waits while the head plays or is paused, or while the manager is paused; then frees the
    /// head's source, runs its callback, drops it and starts the next entry with a new watcher.
    /// </summary>
    IEnumerator WaitForFinishedPlaying() {
        while ((Instance.audioQueue.Count > 0 && (Instance.audioQueue[0].audioSource.isPlaying || Instance.audioQueue[0].isPause)) || IsPaused) {
            yield return null;
        }

        // The queue may have been emptied while waiting.
        if (Instance.audioQueue.Count <= 0) {
            yield break;
        }

        // The clip is cleared before the callback, so a sound queued from inside the callback can
        // reuse this source.
        Instance.audioQueue[0].audioSource.clip = null;
        if (Instance.audioQueue[0].onDonePlaying != null) {
            Instance.audioQueue[0].onDonePlaying();
        }

        // Checked again because the callback may have cleared the queue.
        if (Instance.audioQueue.Count > 0) {
            Instance.audioQueue.RemoveAt(0);
            AudioManager.PlayQueuedSounds();
        }
    }

    /// <summary>
    /// The modifier is elapsed scaled time over the fade time: with time 2, after 0.5 s it is 0.25.
    /// The loop ends once it reaches 1, then sets exactly 1; a time of 0 or less jumps straight to
    /// 1.
    /// </summary>
    IEnumerator FadeInSound(Sound sound, float time = 2f) {
        StopCoroutine("FadeInSound");
        StopCoroutine("FadeOutSound");
        float count = 0f;
        if (time > 0f) {
            while (sound.volumeModifier < 1f) {
                count += Time.deltaTime;
                sound.volumeModifier = count / time;
                sound.UpdateVolume();
                yield return null;
            }
        }
        sound.volumeModifier = 1f;
        sound.UpdateVolume();
    }

    /// <summary>
    /// Waits until time seconds before the clip ends, counted from when this coroutine starts: a 10
    /// s clip with time 2 waits 8 s, then the modifier falls from 1 to 0 over 2 s and ends at
    /// exactly 0.
    /// </summary>
    IEnumerator FadeOutSound(Sound sound, float time = 2f) {
        StopCoroutine("FadeInSound");
        StopCoroutine("FadeOutSound");
        float waitTime = sound.audioSource.clip.length - time;
        yield return new WaitForSeconds(waitTime);
        float count = time;
        if (time > 0f) {
            while (sound.volumeModifier > 0f) {
                count -= Time.deltaTime;
                sound.volumeModifier = count / time;
                sound.UpdateVolume();
                yield return null;
            }
        }
        sound.volumeModifier = 0f;
        sound.UpdateVolume();
    }

    /// <summary>
    /// A source counts as busy as long as it holds a clip, playing or not; when none is free a new
    /// AudioSource is added to the manager's GameObject and recorded.
    /// </summary>
    public static AudioSource AvailableSource() {
        foreach (AudioSource audioSource in Instance.audioSources) {
            if (audioSource != null && audioSource.clip == null) {
                return audioSource;
            }
        }

        AudioSource source = Instance.gameObject.AddComponent<AudioSource>();
        Instance.audioSources.Add(source);
        return source;
    }

    /// <summary>
    /// Lookup order: cache by bare name; Resources under the music, SFX and VO folder prefixes with
    /// the full file name; the file name as given; then the bundle by bare name. Clips found in
    /// Resources or the bundle are cached.
    /// </summary>
    public static AudioSource GetAudioSourceByName(string filename) {
        AudioSource audioSource = AudioManager.AvailableSource();
        string[] arr = filename.Split('/');
        string nameOnly = arr.Last();

        foreach (AudioClip clip in Instance.loadedSounds) {
            if (clip.name == nameOnly) {
                audioSource.clip = clip;
                break;
            }
        }

        // A cache hit skips every load below.
        if (audioSource.clip == null) {
            string path = AudioManager.GetSoundPath(SoundType.MUSIC, filename);
            audioSource.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;

            if (audioSource.clip == null) {
                path = AudioManager.GetSoundPath(SoundType.SFX, filename);
                audioSource.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
            }

            if (audioSource.clip == null) {
                path = AudioManager.GetSoundPath(SoundType.VO, filename);
                audioSource.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
            }

            if (audioSource.clip == null) {
                path = filename;
                audioSource.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
            }

            // On failure null is returned and the reserved source keeps a null clip, so it stays
            // free for the next request.
            if (audioSource.clip == null) {
                if (Instance.bundle != null) {
                    audioSource.clip = Instance.bundle.LoadAsset(nameOnly, typeof(AudioClip)) as AudioClip;
                    if (audioSource.clip != null) {
                        Instance.loadedSounds.Add(audioSource.clip);
                    }
                    else {
                        Debug.Log("AudioManager::Sound Not Supported");
                        return null;
                    }
                }
                else {
                    Debug.Log("AudioManager::SoundNotFoundWarning - " + filename);
                    return null;
                }
            }
            else {
                Instance.loadedSounds.Add(audioSource.clip);
            }
        }
        return audioSource;
    }

    /// <summary>
    /// Plain string join of the category folder and the file name; any other type uses the file
    /// name alone.
    /// </summary>
    private static string GetSoundPath(SoundType type, string filename) {
        string path = string.Empty;
        switch (type) {
            case SoundType.MUSIC:
                path = Instance.musicFolder + filename;
                break;
            case SoundType.SFX:
                path = Instance.sfxFolder + filename;
                break;
            case SoundType.VO:
                path = Instance.voFolder + filename;
                break;
            default:
                path = filename;
                break;
        }
        return path;
    }
}
