//--- CLASS ----------------------
/// SoundManager: keeps the game's sound lists and plays the music, sound effects and car sounds
//--------------------------
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrakeToWinModel;
using System;

/// <summary>
/// Plain class rather than a MonoBehaviour: it runs its fades and music enumerators through the
/// SoundManagerContainer handed to Initialise, and cannot play anything before that call.
/// </summary>
public class SoundManager : System.IDisposable
{

    //-- Properties --//
    private AudioSource m_audioSource;
    /// <summary>
    /// Effects, engine, boost and skid sources; StartMusic and SetVolume give all four the effects
    /// level, while the music source follows the music level.
    /// </summary>
    private AudioSource m_audioSourceFX;
    private AudioSource m_audioSourceCar;
    private AudioSource m_audioSourceBoost;
    private AudioSource m_audioSourceSkid;

    /// <summary>
    /// Clip lists filled in Initialise from the container's soundsInGame, each entry sorted by its
    /// SoundType.
    /// </summary>
    private List<AudioClip> m_soundTracks;
    private List<AudioClip> m_soundFX;
    private List<AudioClip> m_soundEndOfRace;
    private List<AudioClip> m_soundMenu;
    private List<AudioClip> m_carSounds;

    private SoundManagerContainer m_parent;

    /// <summary>
    /// One enumerator per music list, each created once; handing the same instance back to the
    /// container resumes that list at the clip it had reached instead of starting it again.
    /// </summary>
    private IEnumerator m_trackList;
    private IEnumerator m_trackEndOfRace;
    private IEnumerator m_trackMenu;
    /// <summary>
    /// The list that was running before the last switch; SetGenericCoroutine never stores the pause
    /// enumerator here, so PlayLastList returns to music. Null until the first switch.
    /// </summary>
    private IEnumerator m_lastEnumerator;
    /// <summary>
    /// Yields null forever; while it is current, no music list advances.
    /// </summary>
    private IEnumerator m_pauseEnumerator;

    /// <summary>
    /// Passed as the fade setting to every fade call; replaced by the container's
    /// soundFadeInAndOutValue in Initialise.
    /// </summary>
    private float m_fadeOutValue = 0.5f;

    /// <summary>
    /// Music level used as every fade-in target and by SetVolume; stays 0.75 until settings are
    /// read on PLAYER_CONFIGURED or SOUND_LEVELS_UPDATED.
    /// </summary>
    private float m_defaultMaster = 0.75f;

    private float m_defaultSoundFX = 0.75f;

    /// <summary>
    /// One flag per wheel ID 1 to 4; the skid source stops only once all four are false.
    /// </summary>
    bool isWheel1Skidding = false;
    bool isWheel2Skidding = false;
    bool isWheel3Skidding = false;
    bool isWheel4Skidding = false;

    bool isBusy = false;

    /// <summary>
    /// The effects level as last read from settings, or 0.75 before that.
    /// </summary>
    public float DefaultSoundFX
    {
        get { return m_defaultSoundFX; }
    }

    public void Update() { }

    /// <summary>
    /// Called from the container's Start once it has filled its AudioSource fields. The three list
    /// enumerators are built before the clip lists are filled, which works because an iterator
    /// method's body does not run until its first MoveNext.
    /// </summary>
    public void Initialise(SoundManagerContainer parent)
    {
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.OnGenericMessage += HandleMessagingOnGenericMessage;

        //set sounds into coroutines
        m_trackList = StartPlayingTrackList();
        m_trackEndOfRace = StartPlayingEndOfRaceList();
        m_trackMenu = StartPlayingMenuList();

        //set Generic pause coroutine - just infinitly loops (do nothing)
        m_pauseEnumerator = PauseEnumerator();
        
        m_parent = parent;

        // m_parent has to be assigned first, since the fade value is read from it.
        m_fadeOutValue = m_parent.soundFadeInAndOutValue;

        m_audioSource = parent.audioSource;
        m_audioSourceFX = parent.audioSourceFX;

        m_audioSourceCar = parent.audioSourceCar;
        m_audioSourceBoost = parent.audioSourceBoost;
        m_audioSourceSkid = parent.audioSourceSkid;


        m_soundTracks = new List<AudioClip>();
        m_soundFX = new List<AudioClip>();
        m_soundEndOfRace = new List<AudioClip>();
        m_soundMenu = new List<AudioClip>();
        m_carSounds = new List<AudioClip>();

        // Entries whose type matches no case are skipped; an entry listed twice lands twice in its
        // list.
        for (int child = 0; child < parent.soundsInGame.Length; child++)
        {
            switch (parent.soundsInGame[child].typeOfClip)
            {
                case SoundManagerContainer.SoundType.endOfRaceSound:
                    m_soundEndOfRace.Add(parent.soundsInGame[child].audioClip);
                    break;

                case SoundManagerContainer.SoundType.menuSound:
                    m_soundMenu.Add(parent.soundsInGame[child].audioClip);
                    break;

                case SoundManagerContainer.SoundType.soundFX:
                    m_soundFX.Add(parent.soundsInGame[child].audioClip);
                    break;

                case SoundManagerContainer.SoundType.soundTracks:
                    m_soundTracks.Add(parent.soundsInGame[child].audioClip);
                    break;

                case SoundManagerContainer.SoundType.carSounds:
                    m_carSounds.Add(parent.soundsInGame[child].audioClip);
                    break;
                    
                default:
                    break;
            }
            
        }

        
    }
    /// <summary>
    /// Volumes are read from settings before the menu list starts, so its first fade-in aims at the
    /// saved music level; the effects sources take the saved effects level at once.
    /// </summary>
    private void StartMusic()
    {
        GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
        m_defaultMaster = settings.GetMusicVolume();
        m_defaultSoundFX = settings.GetSoundFXVolume();
        m_audioSourceFX.volume = m_audioSourceBoost.volume = m_audioSourceCar.volume = m_audioSourceSkid.volume = m_defaultSoundFX;
        PlayMenuList();
    }

    /// <summary>
    /// Handles the messaging on generic message.
    /// controls management of messages from system
    /// </summary>
    /// <returns>void.</returns>
    /// <param name="message">Message object from messagingsystem.</param>
    private void HandleMessagingOnGenericMessage(Message message)
    {

        // New levels take effect at once through SetVolume, with no fade.
        if (message.token == Common.SOUND_LEVELS_UPDATED)
        {
            GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
            m_defaultMaster = settings.GetMusicVolume();
            m_defaultSoundFX = settings.GetSoundFXVolume();
            SetVolume();
        }

        if (message.token == Common.RACE_ENDED)
        {
            PlayEndOfRaceList();
        }

        if (message.token == Common.PLAYER_CONFIGURED)
        {
            StartMusic();
        }

        if (message.token == Common.RESTART_RACE)
        {
            PlayTrackList();
        }

        // After a level loads, the menu scene gets the menu list and any other scene the race
        // track list. The sender must be a BackgroundLevelLoader: any other sender makes the cast
        // null and reading levelName throws.
        if (message.token == StreamingSystem.LEVEL_LOAD_COMPLETE)
        {

            string levelName = (message.sender as BackgroundLevelLoader).levelName;
            if (levelName == Common.MENU_SCENE_NAME)
            {
                PlayMenuList();
            }
            else
            {
                PlayTrackList();
            }


        }

        // The payload must be a boxed bool: true mutes the car sources, false unmutes them.
        // Without a GameSystem the handler returns early.
        if (message.token == CarExplosion.CAR_EXPLODING)
        {
            GameSystem gameSys = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
            if (gameSys == null) return;

            MuteCar((bool)message.message);
        }

        if (message.token == Common.MENU_STATE_CHANGE)
        {
            GameSystem gameSys = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
            if (gameSys == null) return;

            // Car sources are audible only in the race state; pre-race, pause and post-race mute
            // them, and any other state leaves them as they were.
            switch (gameSys.CurrentMenuState)
            {
                case GameSystem.GameMenuState.preRace:
                    MuteCar(true);    
                    break;
                case GameSystem.GameMenuState.race:
                    MuteCar(false);    
                    break;
                case GameSystem.GameMenuState.pauseMenu:
                    MuteCar(true);
                    break;
                case GameSystem.GameMenuState.postRace:
                    MuteCar(true);
                    break;
                default:
                    //do nothing
                    break;
            }

        }

    }

    //Generic Pause/Play
    public void PausePlay()
    {
        // While music plays, the switch to the pause enumerator is deferred to the callback passed
        // to PauseWithFadeOut; otherwise it happens at once. The Play*List methods below follow
        // the same pattern.
        if (m_audioSource.isPlaying)
        {
            m_parent.StartCoroutine(m_audioSource.PauseWithFadeOut(m_fadeOutValue, m_parent.trackTransitionVolume, () =>
                {
                    SetGenericCoroutine(m_pauseEnumerator);

                }));
        }
        else
        {
            SetGenericCoroutine(m_pauseEnumerator);
        }
    }

    /// <summary>
    /// Resumes the stored list at the clip and sample it had reached. Example: menu playing,
    /// PausePlay stores the menu enumerator as last, then PlayLastList makes it current again.
    /// </summary>
    public void PlayLastList()
    {
        if (m_audioSource.isPlaying)
        {
            m_parent.StartCoroutine(m_audioSource.PauseWithFadeOut(m_fadeOutValue, m_parent.trackTransitionVolume, () =>
                {
                    SetGenericCoroutine(m_lastEnumerator);

                }));
        }
        else
        {
            SetGenericCoroutine(m_lastEnumerator);
        }
    }

    /// <summary>
    /// Never ends, so the container keeps it as current until another enumerator is set.
    /// </summary>
    private IEnumerator PauseEnumerator()
    {
        while ((true))
        {
            yield return null;
        }

    }

    //Sets the coroutine and also stores the previous one so that if pause is called...
    //it can revert back to what it was playing
    private void SetGenericCoroutine(IEnumerator coroutine)
    {
        // The current enumerator is read before the swap. Example: menu current, pause set, last
        // becomes menu; pause current, track list set, last stays menu, because the pause
        // enumerator is never stored.
        if (m_parent.GetCurrentCoroutine() != null && m_parent.GetCurrentCoroutine() != m_pauseEnumerator)
        {
            m_lastEnumerator = m_parent.GetCurrentCoroutine();
        }

        m_parent.SetCurrentCoroutine(coroutine);
    }

    //EOR Sound
    public void PlayEndOfRaceList()
    {
        // Called on RACE_ENDED.
        if (m_audioSource.isPlaying)
        {
            m_parent.StartCoroutine(m_audioSource.PauseWithFadeOut(m_fadeOutValue, m_parent.trackTransitionVolume, () =>
                {
                    SetGenericCoroutine(m_trackEndOfRace);
                }));
        }
        else
        {
            SetGenericCoroutine(m_trackEndOfRace);
        }      
    }

    /// <summary>
    /// Plays the end-of-race clips in turn without end, one step per frame as the container drives
    /// it; with an empty list the loop never runs and the enumerator ends at once. Shuffle runs
    /// once, on the first MoveNext, not on each pass.
    /// </summary>
    private IEnumerator StartPlayingEndOfRaceList()
    {
        m_soundEndOfRace.Shuffle();

        int i = 0;
        bool done = false;
        int prevFrame = 0;

        while (i < m_soundEndOfRace.Count)
        {
            // Each clip starts from sample 0 with a fade-in to the music level.
            m_audioSource.clip = m_soundEndOfRace[i];
            m_audioSource.audio.timeSamples = 0;
            m_parent.StartCoroutine(m_audioSource.PlayWithFadeIn(m_fadeOutValue, m_defaultMaster));

            done = false;
            prevFrame = 0;
            while (!done)
            {
                // The music source is shared by all lists, so if another list changed its clip
                // while this one was suspended, this list's clip is put back at the last sample it
                // recorded.
                if (m_audioSource.clip != m_soundEndOfRace[i])
                {
                    m_audioSource.clip = m_soundEndOfRace[i];
                    m_audioSource.audio.timeSamples = prevFrame;
                }

                // A stopped or paused source, such as after PauseWithFadeOut, is restarted with a
                // fade-in.
                if (!m_audioSource.isPlaying)
                {
                    m_parent.StartCoroutine(m_audioSource.PlayWithFadeIn(m_fadeOutValue, m_defaultMaster));
                }

                //if the audio sources of the end = the current position, we must be done.
                if (prevFrame > m_audioSource.audio.timeSamples)
                {
                    done = true;
                    m_audioSource.Stop();
                    break;
                }

                // prevFrame holds last frame's position; a later position below it is taken as the
                // clip's end. Example: 400000 followed by 0 moves on to the next clip.
                prevFrame = m_audioSource.audio.timeSamples;

                yield return null;
            }

            // After the last clip the index wraps to 0, so the list repeats in the same order.
            i++;
            if (i == m_soundEndOfRace.Count)
            {
                i = 0;
            }

            yield return null;
        }
    }

    //Menu Sound
    public void PlayMenuList()
    {
        // Reached through StartMusic on PLAYER_CONFIGURED and when the menu scene finishes
        // loading.
        if (m_audioSource.isPlaying)
        {
            m_parent.StartCoroutine(m_audioSource.PauseWithFadeOut(m_fadeOutValue, m_parent.trackTransitionVolume, () =>
                {
                    SetGenericCoroutine(m_trackMenu);
                }));
        }
        else
        {
            SetGenericCoroutine(m_trackMenu);
        }      
    }

    /// <summary>
    /// Same per-frame playback as the end-of-race list, over the menu clips.
    /// </summary>
    private IEnumerator StartPlayingMenuList()
    {
        m_soundMenu.Shuffle();

        int i = 0;
        bool done = false;
        int prevFrame = 0;

        while (i < m_soundMenu.Count)
        {
            m_audioSource.clip = m_soundMenu[i];
            m_audioSource.audio.timeSamples = 0;
            m_parent.StartCoroutine(m_audioSource.PlayWithFadeIn(m_fadeOutValue, m_defaultMaster));

            done = false;
            prevFrame = 0;
            while (!done)
            {
                if (m_audioSource.clip != m_soundMenu[i])
                {
                    m_audioSource.clip = m_soundMenu[i];
                    m_audioSource.audio.timeSamples = prevFrame;
                }

                if (!m_audioSource.isPlaying)
                {
                    m_parent.StartCoroutine(m_audioSource.PlayWithFadeIn(m_fadeOutValue, m_defaultMaster));
                }
                //if the audio sources of the end = the current position, we must be done.
                if (prevFrame > m_audioSource.audio.timeSamples)
                {
                    done = true;
                    m_audioSource.Stop();
                    break;
                }

                prevFrame = m_audioSource.audio.timeSamples;

                yield return null;
            }

            i++;
            if (i == m_soundMenu.Count)
            {
                i = 0;
            }

            yield return null;
        }
    }

    //Tracks
    public void PlayTrackList()
    {
        // Reached on RESTART_RACE and when any non-menu scene finishes loading.
        if (m_audioSource.isPlaying)
        {
            m_parent.StartCoroutine(m_audioSource.PauseWithFadeOut(m_fadeOutValue, m_parent.trackTransitionVolume, () =>
                {
                    SetGenericCoroutine(m_trackList);
                }));
        }
        else
        {
            SetGenericCoroutine(m_trackList);
        }       
    }

    /// <summary>
    /// Same per-frame playback as the end-of-race list, over the race track clips.
    /// </summary>
    private IEnumerator StartPlayingTrackList()
    {
        m_soundTracks.Shuffle();

        int i = 0;
        bool done = false;
        int prevFrame = 0;

        while (i < m_soundTracks.Count)
        {
            m_audioSource.clip = m_soundTracks[i];
            m_audioSource.audio.timeSamples = 0;
            m_parent.StartCoroutine(m_audioSource.PlayWithFadeIn(m_fadeOutValue, m_defaultMaster));

            done = false;
            prevFrame = 0;
            while (!done)
            {
                if (m_audioSource.clip != m_soundTracks[i])
                {
                    m_audioSource.clip = m_soundTracks[i];
                    m_audioSource.audio.timeSamples = prevFrame;
                }

                if (!m_audioSource.isPlaying)
                {
                    m_parent.StartCoroutine(m_audioSource.PlayWithFadeIn(m_fadeOutValue, m_defaultMaster));
                }

                //if the audio sources of the end = the current position, we must be done.
                if (prevFrame > m_audioSource.audio.timeSamples)
                {
                    done = true;
                    m_audioSource.Stop();
                    break;
                }

                prevFrame = m_audioSource.audio.timeSamples;

                yield return null;
            }

            i++;
            if (i == m_soundTracks.Count)
            {
                i = 0;
            }

            yield return null;
        }
    }

    
    /// <summary>
    /// Normal sources
    /// </summary>

    public void PlaySoundOnce(string soundName)
    {
        // Without Initialise there is no container and no clip lists, so it logs and plays
        // nothing.
        if (m_parent == null)
        {
            Debug.Log("SoundManager: No Parent Set (Initialise(this)), sounds will not be played (did you start from SplashScene?)");
            return;
        }

        // Effects clips are matched by name first; the first match becomes the FX source's clip,
        // with looping off and the effects volume, replacing whatever that source was playing.
        for (int child = 0; child < m_soundFX.Count; child++)
        {
            if (soundName == m_soundFX[child].name)
            {
                m_audioSourceFX.clip = m_soundFX[child];
                m_audioSourceFX.loop = false;
                m_audioSourceFX.volume = m_defaultSoundFX;
                m_audioSourceFX.Play();
                return;
            }
        }
        // Names not in the effects list are searched among all clips of every type and played as a
        // one-shot on the FX source, leaving its assigned clip alone; an unknown name plays
        // nothing.
        for (int child = 0; child < m_parent.soundsInGame.Length; child++)
        {
            if (soundName == m_parent.soundsInGame[child].audioClip.name)
            {
                // The source's volume already holds the effects level, so the one-shot scale is 1.
                m_audioSourceFX.PlayOneShot(m_parent.soundsInGame[child].audioClip, 1f);
                break;
            }
        }
    }

    /// <summary>
    /// 
    /// Skid sounds
    /// 
    /// </summary>

    public void PlaySoundSkid(string soundName, int _wheelID)
    {

        // IDs other than 1 to 4 set no flag.
        if(_wheelID == 1){
          isWheel1Skidding = true;
        }
        if(_wheelID == 2){
          isWheel2Skidding = true;
        }
        if(_wheelID == 3){
          isWheel3Skidding = true;
        }
        if(_wheelID == 4){
          isWheel4Skidding = true;
        }



        // One skid sound serves all wheels: if the skid source is already playing, a further wheel
        // only sets its flag and the playing clip is kept.
        if (!m_audioSourceSkid.isPlaying && !isBusy)
        {
            isBusy = true;
            PlaySkid(soundName);
        }
        isBusy = false;



    }

    private void PlaySkid(string soundName)
    {

        if ( m_parent == null)
        {
            Debug.Log("SoundManager: No Parent Set (Initialise(this)), sounds will not be played (did you start from SplashScene?)");
            return;
        }

        // Looked up by name in the car sounds; the clip loops until StopSoundSkid finds no wheel
        // skidding. An unknown name plays nothing.
        for ( int child = 0; child < m_carSounds.Count; child++ )
        {
            if ( soundName == m_carSounds[child].name )
            {
                m_audioSourceSkid.clip = m_carSounds[child];
                m_audioSourceSkid.loop = true;
                m_audioSourceSkid.Play();
                return;
            }
        }
    }

    public void StopSoundSkid(int _wheelID)
    {

        if(_wheelID == 1){
          isWheel1Skidding = false;
        }
        if(_wheelID == 2){
          isWheel2Skidding = false;
        }
        if(_wheelID == 3){
          isWheel3Skidding = false;
        }
        if(_wheelID == 4){
          isWheel4Skidding = false;
        }

        // Example: wheels 1 and 3 skidding; stopping 1 leaves 3 set, so the sound continues, and
        // stopping 3 then stops it.
        if (m_audioSourceSkid.isPlaying && !isWheel1Skidding && !isWheel2Skidding && !isWheel3Skidding && !isWheel4Skidding ) {
            m_audioSourceSkid.Stop();   
        }
      


        

    }
    /// <summary>
    /// 
    /// BOOST Sound
    /// 
    /// </summary>
    public void PlaySoundBoost(string soundName)
    {
        if ( m_parent == null)
        {
            Debug.Log("SoundManager: No Parent Set (Initialise(this)), sounds will not be played (did you start from SplashScene?)");
            return;
        }

        // Loops until StopSoundBoost; calling again restarts the boost source with the matched
        // clip.
        for ( int child = 0; child < m_carSounds.Count; child++ )
        {
            if ( soundName == m_carSounds[child].name )
            {
                m_audioSourceBoost.clip = m_carSounds[child];
                m_audioSourceBoost.loop = true;
                m_audioSourceBoost.Play();
                return;
            }
        }
        
    }

    public void StopSoundBoost()
    {
        m_audioSourceBoost.Stop();
    }

    public bool IsSoundBoostPlaying()
    {
        return m_audioSourceBoost.isPlaying;
    }

    /// <summary>
    /// Takes the clip directly and does not check m_parent, so Initialise must have run; loops
    /// until StopEngineSound.
    /// </summary>
    public void PlayEngineSound(AudioClip clip)
    {
        m_audioSourceCar.clip = clip;
        m_audioSourceCar.loop = true;
        m_audioSourceCar.Play();        

    }

    public void StopEngineSound()
    {
         m_audioSourceCar.Stop();
    }

    public void SetEnginePitch(float _pitch)
    {
        m_audioSourceCar.pitch = _pitch;
    }

    public float GetEnginePitch()
    {
        return m_audioSourceCar.pitch;
    }
    public void PlayCarSoundOnce(string soundName)
    {
        if ( m_parent == null )
        {
            Debug.Log("SoundManager: No Parent Set (Initialise(this)), sounds will not be played (did you start from SplashScene?)");
            return;
        }

        for ( int child = 0; child < m_carSounds.Count; child++ )
        {
            if ( soundName == m_carSounds[child].name )
            {
                // Plays through the music source, not a car source, with the effects level as its
                // one-shot scale, so MuteCar does not silence it.
                m_audioSource.PlayOneShot(m_carSounds[child], m_defaultSoundFX);
                return;
            }
        }
    }

    /// <summary>
    /// Only the boost, engine and skid sources; the music and FX sources keep playing.
    /// </summary>
    private void MuteCar(bool isMuted)
    {
        m_audioSourceBoost.mute = isMuted;
        m_audioSourceCar.mute = isMuted;
        m_audioSourceSkid.mute = isMuted;
    }

    //Fade the sound into a low value
    public void SetCurrentVolumeToLow()
    {
        // Fades the music source toward the container's lowVolume; ResetCurrentVolumeToMax fades
        // it back to the music level.
        m_parent.StartCoroutine(m_audioSource.FadeOutSoundToValue(m_fadeOutValue, m_parent.lowVolume));
    }

    //Fade the sound back to the master volume
    public void ResetCurrentVolumeToMax()
    {
        m_parent.StartCoroutine(m_audioSource.FadeInSoundToValue(m_fadeOutValue, m_defaultMaster));
    }

    //fade the sound out
    public void FadeSoundOut()
    {
        // Fades the music source to 0 and leaves the current list enumerator in place.
        m_parent.StartCoroutine(m_audioSource.FadeOutSoundToValue(m_fadeOutValue, 0.0f));
    }

    //fade the sound in
    public void FadeSoundIn()
    {
        m_parent.StartCoroutine(m_audioSource.FadeInSoundToValue(m_fadeOutValue, m_defaultMaster));
    }

    //Sets the AudioSources to the current volume levels
    public void SetVolume()
    {
        // Applies the stored levels immediately, without a fade, as after SOUND_LEVELS_UPDATED.
        m_audioSource.volume = m_defaultMaster;
        m_audioSourceFX.volume = m_defaultSoundFX;
        m_audioSourceBoost.volume = m_defaultSoundFX;
        m_audioSourceCar.volume = m_defaultSoundFX;
        m_audioSourceSkid.volume = m_defaultSoundFX;
    }

    public void Dispose()
    {
        // Only the music source and track list are cleared, so a later call that uses the music
        // source would throw; other fields keep their values.
        m_audioSource = null;
        m_soundTracks = null;

        // Pairs with the subscription made in Initialise.
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;
    }
}
