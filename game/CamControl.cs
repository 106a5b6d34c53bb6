/*
 * Switches the camera between a race follow mode and an orbiting pause mode in response to race
 * events. OnEnable subscribes five handlers to the static EventManagerJavaScript events, and
 * OnDisable removes the same five. Pre-race, race finished, race restarted and pause-on all select
 * the orbit script. Countdown start and pause-off select the smooth follow script. Each switch
 * first zeroes the main camera's local position and rotation, then enables one script and disables
 * the other.
 */
using UnityEngine;

public class CamControl : MonoBehaviour {

	public CameraSmoothFollow m_scrSmoothFollow;
	public CamOrbit m_scrMouseOrbit;
	public Transform m_mainCam;

	void Start () {
	
	}

	void OnEnable()
	{
		EventManagerJavaScript.onPause += new EventManagerJavaScript.PauseHandler(HandlePause);
		EventManagerJavaScript.onRaceFinished += new EventManagerJavaScript.RaceFinishedHandler(OnRaceFinished);
		EventManagerJavaScript.onCountDownStart += new EventManagerJavaScript.CountDownStartHandler(OnCountDownStart);
		EventManagerJavaScript.onRaceRestarted += new EventManagerJavaScript.RaceRestartedHandler(OnRaceRestarted);
		EventManagerJavaScript.onPreRace += new EventManagerJavaScript.PreRaceHandler(OnPreRace);
	}

	void OnDisable()
	{
		// Removing a newly built delegate still unsubscribes, because delegate equality compares
		// target and method, so it matches the one added in OnEnable.
		EventManagerJavaScript.onPause -= new EventManagerJavaScript.PauseHandler(HandlePause);
		EventManagerJavaScript.onRaceFinished -= new EventManagerJavaScript.RaceFinishedHandler(OnRaceFinished);
		EventManagerJavaScript.onCountDownStart -= new EventManagerJavaScript.CountDownStartHandler(OnCountDownStart);
		EventManagerJavaScript.onRaceRestarted -= new EventManagerJavaScript.RaceRestartedHandler(OnRaceRestarted);
		EventManagerJavaScript.onPreRace -= new EventManagerJavaScript.PreRaceHandler(OnPreRace);
	}

	void OnPathSet(Vector3[] path)
	{
		//ignored
	}

	void OnPreRace()
	{
		TurnPauseCamOn();
	}

	void OnRaceFinished()
	{
		//set track camera on
		TurnPauseCamOn();
	}

	void OnRaceRestarted()
	{
		//set track camera on
		TurnPauseCamOn();
	}

	void OnCountDownStart()
	{
		//resume race functionality
		TurnRaceCamOn();
	}

	void HandlePause(bool pauseValue)
	{
		if ( pauseValue == true )
		{
			//set track camera on
			TurnPauseCamOn();
		}else
		{
			//resume race functionality
			TurnRaceCamOn();
		}
	}

	void TurnRaceCamOn()
	{
		ResetCamToTarget();
		m_scrSmoothFollow.enabled = true;
		m_scrMouseOrbit.enabled = false;
	}

	void TurnPauseCamOn()
	{
		ResetCamToTarget();
		m_scrMouseOrbit.enabled = true;
		m_scrSmoothFollow.enabled = false;
	}

	/// <summary>
	/// Zeroing puts the camera back on its parent's origin with no local rotation, so the newly
	/// enabled script starts from the same pose whichever mode came before.
	/// </summary>
	void ResetCamToTarget()
	{
		//zero out
		m_mainCam.localPosition = Vector3.zero;
		m_mainCam.localRotation = Quaternion.identity;
	}
}
