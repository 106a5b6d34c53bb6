/*
 * Pauses by broadcasting the pause event and slowing time almost to a halt, and resumes by
 * reversing both.
 */
using UnityEngine;

static public class PauseGame
{
    static public void PauseGamePlay()
    {
        EventManagerJavaScript.BroadcastPause(true);
        Time.timeScale = 0.00001f;
    }

    static public void ResumeGamePlay()
    {
        EventManagerJavaScript.BroadcastPause(false);
        Time.timeScale = 1.0f;
    }
}
