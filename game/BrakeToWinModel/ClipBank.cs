/*
 * Maps track names to Unity audio clips so the music system can load each clip once and later
 * fetch it by name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrakeToWinModel
{
    public class ClipBank
    {
        Dictionary<string, AudioClip> m_clips = new Dictionary<string,AudioClip>();

        public void AddClip(string name, AudioClip clip) { m_clips.Add(name, clip); }
        public void RemoveClip(string name) { m_clips.Remove(name); }
        public void Clear() { m_clips.Clear(); }

        /// <summary>
        /// Logs a warning and returns null when the name is unknown. AddClip uses Dictionary.Add,
        /// so adding a name a second time throws instead of replacing the clip.
        /// </summary>
        public AudioClip GetClip(string name) 
        {
            AudioClip clip;
            bool success = m_clips.TryGetValue(name, out clip);
            if (!success)
            {
                Debug.LogWarning("couldn't find sample: "+name);
            }

            return clip ;
        }
    }
}
