/*
 * Plays a playlist through an AudioSource that it adds to a target GameObject, fading the volume
 * in and out instead of cutting it. The constructor fills the playlist from the XML parser, loads
 * each track from Resources into a ClipBank and subscribes to MessageSystem's tick. Once an
 * AudioSource exists, each tick advances the coroutine scheduler and steps the volume envelope.
 * Target must be set before Play, because the AudioSource is created on the first Play or track
 * change. Stop and pause only change flags; the envelope performs the real stop or pause once the
 * volume reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrakeToWinModel
{
    public class NativeAPIMusicSystem : IMusicSystem
    {
        public GameObject Target { get { return m_target ; } set { m_target = value; } }

        GameObject       m_target;
        ClipBank         m_clipBank;
        PlaylistModel    m_playlistModel;
        AudioSource      m_audio ;
        bool             m_isPlaying;
        bool             m_isPaused;
        /// <summary>
        /// Ceiling for the fade envelope; the volume is clamped to it on every tick.
        /// </summary>
        float            m_masterVolume =1.0f;
        /// <summary>
        /// Volume step per tick. A fade from 0 to a master volume of 1.0 takes 100 ticks, about 3.3
        /// seconds at the 30 fps frame cap.
        /// </summary>
        float            m_fadingIncrement = 0.01f;
        /// <summary>
        /// Generation counter for the end-of-track coroutine. Each Play increments it, so only the
        /// newest coroutine may advance the playlist.
        /// </summary>
        int              m_trackCheck;

        CoroutineScheduler m_scheduler = new CoroutineScheduler();

        public float MasterVolume{
            get { return m_masterVolume; }
            set { 
                m_masterVolume = value;
                // Snaps the live volume to the new level at once, skipping the fade.
                if(m_audio != null) m_audio.volume = m_masterVolume;
            }
        }
        public NativeAPIMusicSystem()
        {
            m_playlistModel = new PlaylistModel();

            IGameXMLParser xmlParser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser ;
            xmlParser.PopulatePlaylistModel(ref m_playlistModel);

            m_clipBank = new ClipBank();
            foreach (string track in m_playlistModel.Tracks)
            {
                // A resource that fails to load is still added, as null, so GetClip later finds
                // the name without a warning but yields no clip. A track listed twice makes
                // AddClip throw.
                AudioClip clip = Resources.Load(track) as AudioClip;
                if (clip == null)
                {
                    Debug.LogWarning(track + " couldn't be loaded");
                }
                m_clipBank.AddClip(track, clip);
            }

            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            messageSystem.UpdateTick +=new MessageSystem.TickHandler(HandleMessengerUpdateTick);
            
        }

        void HandleMessengerUpdateTick(object sender, System.EventArgs e)
        {
            // Before the first Play or track change there is nothing to fade and no coroutine has
            // been scheduled.
            if (m_audio == null) return;
            m_scheduler.UpdateAllCoroutines(Time.frameCount, Time.time);
            updateVolumeEnvelope();
        }
        public void Play()
        {
            if (m_audio == null)
            {
                // With no Target this only logs an error, and m_audio is still null for the Play
                // call below.
                tryInjectAudioSourceOnTarget(m_playlistModel.CurrentTrack);
            }

            // Runs only when stopped or paused; a call while already playing is ignored. Playback
            // restarts at the current volume, and later ticks fade it up to MasterVolume.
            if (!m_isPlaying || m_isPaused)
            {
                // Each new Play starts the end-of-track coroutine afresh; an older one ends at its
                // wait without moving on.
                m_audio.Play() ;
                m_scheduler.StartCoroutine(checkIfCurrentTrackEnded(++m_trackCheck));
                m_isPlaying = true;
                m_isPaused = false;
            }
        }

        public void Stop()
        {
            // Only clears the flag. The envelope then fades the volume down and calls
            // AudioSource.Stop at zero, and the pending end-of-track coroutine exits when it next
            // wakes.
            m_isPlaying = false;
        }

        public void TogglePause()
        {
            // Pausing fades out like Stop, but the envelope ends it with AudioSource.Pause.
            // Toggling while neither playing nor paused simply starts playback.
            if (m_isPlaying)
            {
                m_isPlaying = false;
                m_isPaused = true;
            }else{
                Play();
            }
        }

        /// <summary>
        /// The playlist index wraps around. If music is playing, the new clip starts at once at the
        /// current volume, without a fade.
        /// </summary>
        public void NextTrack()
        {
            m_playlistModel.NextTrack();
            tryInjectAudioSourceOnTarget(m_playlistModel.CurrentTrack);
        }

        public void PreviousTrack() { 
            m_playlistModel.PreviousTrack();
            tryInjectAudioSourceOnTarget(m_playlistModel.CurrentTrack);
        }

        public void ShufflePlaylist() 
        {
            m_playlistModel.Shuffle();
        }

        /// <summary>
        /// Creates the AudioSource only once, silent and non-looping, so the envelope fades it in.
        /// Later calls only swap the clip, and a source that is playing restarts on the new clip.
        /// </summary>
        void tryInjectAudioSourceOnTarget(string currentTrack)
        {
            if (m_target == null)
            {
                UnityEngine.Debug.LogError("you need to define a target for the native api music system");
                return;
            }
            if (m_audio == null)
            {
                m_audio = m_target.AddComponent<AudioSource>();
                m_audio.loop = false;
                m_audio.playOnAwake = false;
                m_audio.volume = 0.0f;
            }
            m_audio.clip = m_clipBank.GetClip(currentTrack);

            if (m_isPlaying)
            {
                m_audio.Play();
            }
        }

        /// <summary>
        /// Each round yields the current clip's length to the scheduler, then moves to the next
        /// track. It loops while playing, so one coroutine walks the playlist until a stop or a
        /// newer Play ends it.
        /// </summary>
        IEnumerator checkIfCurrentTrackEnded(int trackCheck)
        {
            do
            {
                yield return m_audio.clip.length;
                // Paused, stopped or started again meanwhile: the next Play waits anew.
                if (trackCheck != m_trackCheck || !m_isPlaying) yield break;
                NextTrack();
            } while (m_isPlaying);
        }

        void updateVolumeEnvelope()
        {
            // Moves one step up while playing and one step down otherwise, then clamps to 0
            // through MasterVolume. The clamp to exactly 0.0 is what lets the equality checks
            // below fire. Example: stopped at 0.5, the volume reaches 0 after 50 ticks.
            m_audio.volume = m_audio.volume + (m_isPlaying?m_fadingIncrement:-m_fadingIncrement);
            if (m_audio.volume > m_masterVolume) m_audio.volume = m_masterVolume;
            if (m_audio.volume < 0.0f) m_audio.volume = 0.0f;

            // stop playing track
            if (m_audio.volume == 0.0f && m_isPaused) m_audio.Pause();
            if (m_audio.volume == 0.0f && !m_isPaused) m_audio.Stop();
        }
    }
}
