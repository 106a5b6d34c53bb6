/*
 * Ordered list of track names with a current index that wraps at both ends. The in-place shuffle
 * leaves the index unchanged, so the current track may change.
 */
using System.Collections.Generic;

namespace BrakeToWinModel
{
    public class PlaylistModel
    {
        int m_currentTrackIndex = 0;
        public int CurrentTrackIndex { get { return m_currentTrackIndex; } }
        /// <summary>
        /// Throws when Tracks is empty, because index 0 is then out of range.
        /// </summary>
        public string CurrentTrack { get { return Tracks[m_currentTrackIndex]; } }
        
        public List<string> Tracks = new List<string>();

        public void NextTrack()
        {
            m_currentTrackIndex++;
           
            // With 3 tracks, index 2 wraps to 0; PreviousTrack wraps 0 back to 2.
            if (m_currentTrackIndex >= Tracks.Count) m_currentTrackIndex = 0;
        }
        public void PreviousTrack()
        {
            m_currentTrackIndex--;
            if (m_currentTrackIndex < 0)m_currentTrackIndex = Tracks.Count - 1;

        }

        public void Shuffle()
        {
            System.Random rng = new System.Random();

            for (int n = Tracks.Count - 1; n > 0; --n)
            {
                // Next's upper bound is exclusive, so k lies in 0..n-1 and slot n always receives
                // an element from an earlier slot.
                int k = rng.Next(0, n); 
                string value = Tracks[k];
                string tempValue = Tracks[n];
                Tracks[n] = value;
                Tracks[k] = tempValue;
            }
        }

      
    }
}
