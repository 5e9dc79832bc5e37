/*
 * Loads every audio clip under the Resources "Audio" folder into a table keyed by clip name and
 * plays them through one mixer. Looping music runs on two ambient sources that take turns, and
 * short effects play either on one shared source or, when volume, pitch or pan are given per call,
 * on pooled sources. Init must run before anything else: it builds the clip table, loads the
 * mixer, routes the sources to its groups, then applies the saved mute choices and starts the menu
 * music. Muting drives exposed mixer parameters down to -80, and the two mute flags stop
 * SetEffectFloat from raising them again. Themed music changes go through a crossfade coroutine
 * that swaps which ambient source counts as current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Utils;

public class AudioManager : SingletonBase<AudioManager>
{
    /// <summary>
    /// Fallback track for any theme that has no track of its own; ChangeMusicTo also uses it for
    /// the Default, Random and Locked themes.
    /// </summary>
    public string DefaultMusic = "crowdclown";
    public string basicMusicFile = string.Empty;
    public string menuMusicFile = string.Empty;

    public const string SoccerMusic = "grent_looped";
    public const string IcehockeyMusic = "mixler_looped";
    public const string AmericanFootballMusic = "aquashock_looped_2_mast";
    public const string GolfMusic = "jam_sale_looped";
    public const string BasketballMusic = "jacky_dodreams";
    public const string MotorsportsMusic = "crowdclown_looped";

    /// <summary>
    /// Filled once by CreateAudioEntries; every play method looks clips up here by name, so a name
    /// that is not a clip under Resources/Audio can never be played.
    /// </summary>
    public Dictionary<string, AudioClip> audioEntries;
    /// <summary>
    /// The ambient source that carries the music right now; it always points at ambient2 or
    /// ambient3, and a finished crossfade moves it to the other one.
    /// </summary>
    private AudioSource ambient;
    public AudioSource ambient2, ambient3, fx;
    public AudioMixer audioMixer;
    private bool musicMuted = false;
    private bool fxMuted = false;
    private Transform _transform;
    private DynamicGameObjectPool _audioSourcePool;
    private float sfxVolume;
    /// <summary>
    /// Mixer level that UnMuteFX gives back to the "carEngineVol" parameter.
    /// </summary>
    private float carEngineVolume = -2f;
    /// <summary>
    /// Name of the last track started; ChangeMusic and ChangeMusicCrossFade return early when asked
    /// for this same name.
    /// </summary>
    private string _currentMusicFile = string.Empty;

    /// <summary>
    /// The order matters: CreateAudioEntries loads the mixer that InitAudioSources and
    /// InitAudioSourcePool need for FindMatchingGroups, and the mute calls also need that mixer.
    /// </summary>
    public IEnumerator Init()
    {
        _transform = transform;
        CreateAudioEntries();
        InitAudioSources();
        InitAudioSourcePool();

        // PlayerPrefs.GetInt returns 0 when the key was never saved, so music starts muted unless
        // a 1 was stored; the same holds for sound effects below.
        if (PlayerPrefs.GetInt("MusicEnabled") == 1)
            UnMuteMusic();
        else
            MuteMusic();

        if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
            UnMuteFX();
        else
            MuteFX();

        float musicVol;
        audioMixer.GetFloat("ambientVol", out musicVol);

        // The seasonal check replaces whatever menu track was configured; ChangeMusicTo uses the
        // same override for match themes.
        if (EventDates.IsHalloween())
        {
            menuMusicFile = "inordered";
        }

        ChangeMusic(menuMusicFile);

        yield return null;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }


    private void Start()
    {
    
    }

    /// <summary>
    /// Hard cut with no fade: it stops the current clip and starts the new one on the same ambient
    /// source at full volume, and it does nothing if the name is not in audioEntries.
    /// </summary>
    public void ChangeMusic(string songName)
    {
        if (songName.Equals(_currentMusicFile))
            return;

        if (GetAudioClip(songName) != null)
        {
            if (ambient.isPlaying)
                ambient.Stop();

            ambient.clip = audioEntries[songName];
            ambient.Play();
            // Full volume is restored here because a cancelled crossfade may have left this source
            // turned down.
            ambient.volume = 1.0f;
            _currentMusicFile = songName;
        }
    }

    /// <summary>
    /// Plays on the shared fx source, so any number of clips can overlap at that source's own
    /// volume and pitch.
    /// </summary>
    public void FXPlayOneShot(string audioID, bool playInMenu = false)
    {
        // In demo mode, effects are silent unless the caller passes playInMenu.
        if (!playInMenu && SingletonBase<GameManager>.Instance.matchSettings.demoMode)
        {
            return;
        }

        if (audioEntries.ContainsKey(audioID))
        {
            fx.PlayOneShot(audioEntries[audioID]);
        }
        else
        {
            Debug.LogError("ERROR!!! soundfile with a name: " + audioID + " doesn't exist in audioentries!");
        }

    }

    /// <summary>
    /// Uses a pooled source of its own, because setting volume, pitch and pan on the shared fx
    /// source would change every sound playing on it.
    /// </summary>
    public void FXPlayOneShot(string audioID, float volume, float pitch = 1f, float pan = 0f, bool playInMenu = false)
    {
        if (!playInMenu && SingletonBase<GameManager>.Instance.matchSettings.demoMode)
        {
            return;
        }

        if (audioEntries.ContainsKey(audioID))
        {
            var audioSourceObj = _audioSourcePool.AcquireObject();
            var audioSource = audioSourceObj.GetComponent<AudioSource>();
            var clipToPlay = audioEntries[audioID];

            audioSource.clip = clipToPlay;
            audioSource.volume = volume;
            audioSource.pitch = pitch;
            audioSource.panStereo = pan;
            audioSource.Play();

            // Waits for the clip's length in seconds and then deactivates the pooled object, so
            // each call holds one pooled source for about as long as its clip runs.
            StartCoroutine(ReturnAudioSourceToPool(audioSourceObj, pitch > 0f && pitch < 1f ? clipToPlay.length / pitch : clipToPlay.length));
        }
        else
        {
            Debug.LogError("ERROR!!! soundfile with a name: " + audioID + " doesn't exist in audioentries!");
        }

    }

    public void PlayRandomFXOneShot(params string[] fxSoundFileNames)
    {
        // Picks an integer from 0 to Length-1 with equal chance, so for a non-empty array the index
        // always lands inside it; with one name it is always 0.
        int audioFileToPlayIndex = Random.Range(0, fxSoundFileNames.Length);
        this.FXPlayOneShot(fxSoundFileNames[audioFileToPlayIndex]);
    }

    public void PlayRandomFXOneShot(string[] fxSoundFileNames, float volume, float pitch = 1f, float pan = 0f)
    {
        int audioFileToPlayIndex = Random.Range(0, fxSoundFileNames.Length);
        this.FXPlayOneShot(fxSoundFileNames[audioFileToPlayIndex], volume, pitch, pan);
    }

    /// <summary>
    /// Logs and returns null for an unknown name; ChangeMusic and Crossfade check for that null
    /// before they touch audioEntries.
    /// </summary>
    public AudioClip GetAudioClip(string audioClipName)
    {
        if (audioEntries.ContainsKey(audioClipName))
        {
            return audioEntries[audioClipName];
        }
        else
        {
            Debug.LogError("ERROR!!! Requested audio clip doesn't exist in audio resources! " + audioClipName);
            return null;
        }
    }

    public void EnableSoundFX(bool enable)
    {
        if (enable)
            UnMuteFX();
        else
            MuteFX();
    }

    public void MuteFX()
    {
        // Silences engine sounds together with effects, so a single effects switch controls both
        // groups.
        audioMixer.SetFloat("fxVol", -80);
        audioMixer.SetFloat("carEngineVol", -80);
        fxMuted = true;
    }

    public void UnMuteFX()
    {
        // sfxVolume is never assigned in this class, so unmuting puts "fxVol" back at 0.
        audioMixer.SetFloat("fxVol", sfxVolume);
        audioMixer.SetFloat("carEngineVol", carEngineVolume);
        fxMuted = false;
    }

    public void EnableMusic(bool enable)
    {
        if (enable)
            UnMuteMusic();
        else
            MuteMusic();
    }

    public void MuteMusic()
    {
        audioMixer.SetFloat("ambientVol", -80);
        musicMuted = true;
    }

    public void UnMuteMusic()
    {
        audioMixer.SetFloat("ambientVol", 0);
        musicMuted = false;
    }

    /// <summary>
    /// Lets other code set mixer parameters without unmuting: while music or effects are muted,
    /// requests for their volume parameter are ignored so the -80 stays in place.
    /// </summary>
    public void SetEffectFloat(string floatParam, float value)
    {
        if(musicMuted && floatParam.Equals("ambientVol"))
            return;

        if(fxMuted && (floatParam.Equals("fxVol") || floatParam.Equals("carEngineVol")))
            return;

        audioMixer.SetFloat(floatParam, value);
    }

    private void InitAudioSourcePool()
    {
        var pooledObject = new GameObject("Pooled Audiosource");
        var audiosource = pooledObject.AddComponent<AudioSource>();
        // The template source is routed to the FX group, so pooled copies follow the effects mute
        // as well.
        audiosource.outputAudioMixerGroup = audioMixer.FindMatchingGroups("FX")[0];
        _audioSourcePool = new DynamicGameObjectPool(pooledObject, 10, 10, _transform);
    }

    private IEnumerator ReturnAudioSourceToPool(GameObject audioSourceObj, float delay)
    {
        yield return new WaitForSeconds(delay);
        audioSourceObj.SetActive(false);
    }

    private void CreateAudioEntries()
    {
        audioEntries = new Dictionary<string, AudioClip>();

        // Loads every AudioClip under any Resources/Audio folder; the clip's asset name becomes
        // its key.
        AudioClip[] mainResources = Resources.LoadAll<AudioClip>("Audio");

        for (int i = 0; i < mainResources.Length; i++)
        {
            // When two clips share a name the first one loaded is kept and the later one is only
            // logged.
            if (!audioEntries.ContainsKey(mainResources[i].name))
            {
                audioEntries.Add(mainResources[i].name, mainResources[i]);
            }
            else
            {
                Debug.LogError("ERROR!!! Audio entries already has an entry with a key " + mainResources[i].name);
            }
        }

        // The mixer is loaded here, after the clips, and every later step of Init depends on it.
        audioMixer = Resources.Load("AudioMixer1") as AudioMixer;
    }

    private void InitAudioSources()
    {
        // Expects at least three AudioSource components on this GameObject, used in component
        // order: the first is music, the second is effects and the third is the other music
        // source. Since ambient is private and starts null, this branch always runs on the first
        // Init.
        if (ambient == null || fx == null)
        {
            AudioSource[] audioSources;

            audioSources = GetComponents<AudioSource>();
            ambient2 = audioSources[0];
            fx = audioSources[1];
            ambient3 = audioSources[2];
            ambient = ambient2;            
        }

        // Both music sources loop and share the Ambient group, so either one can take over during
        // a crossfade under the same "ambientVol" mute.
        ambient.loop = true;
        ambient.playOnAwake = false;
        ambient.outputAudioMixerGroup = audioMixer.FindMatchingGroups("Ambient")[0];

        ambient3.loop = true;
        ambient3.playOnAwake = false;
        ambient3.outputAudioMixerGroup = audioMixer.FindMatchingGroups("Ambient")[0];

        fx.loop = false;
        fx.playOnAwake = false;
        fx.outputAudioMixerGroup = audioMixer.FindMatchingGroups("FX")[0];
    }

    /// <summary>
    /// Fades from the current ambient source to the other one; if nothing is playing, or a fade is
    /// already running, it switches with a hard cut instead.
    /// </summary>
    private void ChangeMusicCrossFade(string song)
    {
        if (_currentMusicFile == song)
            return;

        // Tells a running Crossfade to give up on its next frame; the hard cut below then puts the
        // requested song on the still-current source.
        if (fading)
            stopFading = true;

        if (ambient == null)
            return;

        if (!ambient.isPlaying || fading)
        {
            this.ChangeMusic(song);
        }
        else
        {
            // Always fades into whichever of ambient2 and ambient3 is not current, so the two
            // sources alternate.
            if (ambient == ambient2)
            {
                StartCoroutine(Crossfade(1.0f, ambient, ambient3, song));
            }
            else
            {
                StartCoroutine(Crossfade(1.0f, ambient, ambient2, song));
            }
        }
    }

    /// <summary>
    /// Shared between ChangeMusicCrossFade and the Crossfade coroutine; only one fade is tracked at
    /// a time.
    /// </summary>
    private bool stopFading = false, fading = false;

    //Crossfade Cancel works if coroutine is called again to revert the crossfade
    IEnumerator Crossfade(float time, AudioSource fadeOut, AudioSource fadeIn, string newSong)
    {       
        // Fades in along 1 - t² with t = remaining/time. With time 1 and 0.5 s gone, t = 0.5, so
        // the incoming song is at 0.75 and the outgoing one is at 0.5.
        float timeRemaining = time;
        float volume = fadeOut.volume;
        float vol1max = 1.0f;
        float vol1ActualMax = fadeOut.volume;

        float vol1current = volume;
        float vol2 = 0.0f;

        fadeIn.volume = vol2;
        AudioClip newClip = GetAudioClip(newSong);

        // An unknown song ends the coroutine before fading is set, so the music playing now
        // carries on untouched.
        if(newClip == null)
            yield break;

        fading = true;

        //Play the new song
        fadeIn.clip = audioEntries[newSong];
        fadeIn.Play();
        // The new name is recorded at the start of the fade, so asking again for the same song
        // during the fade is ignored.
        _currentMusicFile = newSong;

        // Runs once per frame until the time is used up or a cancel arrives.
        while (timeRemaining > 0.0f && !stopFading)
        {
            timeRemaining -= Time.deltaTime;
            vol1current = timeRemaining / time;
            vol2 = vol1max * (vol1max - (vol1current * vol1current));

            if (vol2 < 0.0f)
                vol2 = 0.0f;
            if (vol2 > 1.0f)
                vol2 = 1.0f;

            // For example, if the outgoing song started at 0.6 with a 1 s fade, it stays at 0.6
            // until 0.4 s have passed and then follows t down to 0.
            if (vol1current < vol1ActualMax)    //Stop automatically increasing fading out songs
                fadeOut.volume = vol1current;

            fadeIn.volume = vol2;

            yield return null;
        }

        //Coroutine was stopped
        if (stopFading)
        {
            // Cancel path: the incoming source is silenced and stopped, and ambient still points
            // at the old source, which the hard cut in ChangeMusicCrossFade has already reloaded.
            fadeIn.volume = 0.0f;
            fadeIn.Stop();
        }
        else //Coroutine finished
        {
            // Completion path: both sources are set back to full volume and the incoming one
            // becomes current, so the next crossfade runs the other way.
            fadeOut.Stop();
            fadeOut.volume = vol1max;
            fadeIn.volume = vol1max;
            ambient = fadeIn;
        }

        // Both flags are cleared on either path, so a cancel affects only the fade that was
        // running.
        stopFading = false;
        fading = false;
    }

    /// <summary>
    /// Maps a level theme to its track, so themes that share a track, such as the two basketball
    /// themes, hear no change between them; the switch goes through a crossfade.
    /// </summary>
    public void ChangeMusicTo(LevelTheme theme)
    {
        string song = DefaultMusic;

        switch (theme)
        {
            case LevelTheme.Default: song = DefaultMusic; break;
            case LevelTheme.Random: song = DefaultMusic; break;
            case LevelTheme.Locked: song = DefaultMusic; break;
            case LevelTheme.Football: song = SoccerMusic; break;
            case LevelTheme.Icehockey: song = IcehockeyMusic; break;
            case LevelTheme.AmericanFootball: song = AmericanFootballMusic; break;
            case LevelTheme.Golf: song = GolfMusic; break;
            case LevelTheme.Basketball: song = BasketballMusic; break;
            case LevelTheme.StreetBasketball: song = BasketballMusic; break;
            case LevelTheme.MotorSports: song = MotorsportsMusic; break;
            default: song = DefaultMusic; break;
        }

        // The seasonal track replaces every theme's track.
        if (EventDates.IsHalloween())
        {
            song = "inordered";
        }

        ChangeMusicCrossFade(song);
    }
}
