using UnityEngine;

namespace BrakeToWinModel
{
    /// <summary>
    /// A music player that plays a playlist on Target.
    /// </summary>
    public interface IMusicSystem
    {
        GameObject Target { get; set; }
        float MasterVolume { get; set; }

        void Play();
        void Stop();
        void TogglePause();
        void NextTrack();
        void PreviousTrack();
        void ShufflePlaylist();
    }
}
