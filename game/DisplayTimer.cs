/*
 * Shows a running lap time, the best lap of this session and the best lap of all time, keeping the
 * all-time best in PlayerPrefs. Each frame, Update advances the timer and writes the lap time into
 * the attached GUIText. OnGUI draws the two best-lap labels. CheckTimer starts the timer when it
 * is paused and closes the current lap when it is running.
 */
using UnityEngine;
using CaltaNex;
using BrakeToWinModel;

public class DisplayTimer : MonoBehaviour {

	private Timer m_handleTimer;
	private float m_bestLapThisSession;
	private string m_bestLapString = string.Empty;
	private string m_bestLapThisSessionString = string.Empty;
	private GUIStyle m_timerStyle;
	private float m_bestLap;
	private float m_lastLap;

	// Use this for initialization
	void Start () {
		
		// Without a GUIText the component disables itself before creating the timer, so Update
		// never runs against a missing timer.
		if (!guiText)
		{
			enabled = false;
			return;
		}
		
		//set text
		m_bestLap = PlayerPrefs.GetFloat("BestLap");
		m_bestLapString = "Best Lap: " + SecondsToMinutesConverter.ConvertSecondsToMinutes(m_bestLap);		
		// The session best starts at 0, so this label reads 00:00:00 until a lap closes.
		m_bestLapThisSessionString = "B Lap TS: " + SecondsToMinutesConverter.ConvertSecondsToMinutes(m_bestLapThisSession);	

		//set style
		m_timerStyle = new GUIStyle();
		m_timerStyle.fontSize = 26;
		m_timerStyle.normal.textColor = Color.white;
			
		m_handleTimer = new Timer(false);
	}

	public float GetLapTime(){
		return m_handleTimer.GetRawTimeSeconds();
	}

	public void CheckTimer(){
	
		HandleTimer();	
			
    }
	
	// Update is called once per frame
	void Update()
    {
		m_handleTimer.Update();
        guiText.text = "Lap Time: " + m_handleTimer.GetTimeMinutesAndSecondsCombinedAsString();

    }
	

	private void HandleTimer(){
		//check timer running
		if (m_handleTimer.IsTimerRunning()) {			
			
			m_lastLap = m_handleTimer.GetRawTimeSeconds();
						
			//check best time this session
			if(m_bestLapThisSession > m_lastLap || m_bestLapThisSession == 0){
				m_bestLapThisSession = m_lastLap;
				m_bestLapThisSessionString = "B Lap TS: " + SecondsToMinutesConverter.ConvertSecondsToMinutes(m_bestLapThisSession);
			}

			//reset timer
			m_handleTimer.ResetTimer();

			//check best ever time against best time of session
			if(m_bestLap > m_bestLapThisSession || m_bestLap == 0){
				m_bestLap = m_bestLapThisSession;
				PlayerPrefs.SetFloat("BestLap", m_bestLap);
				m_bestLapString = "Best Lap: " + SecondsToMinutesConverter.ConvertSecondsToMinutes(m_bestLap);
			}
			
		}
		//start timer if not
		else {
			m_handleTimer.StartTimer();
		}
		
	}

	void OnGUI(){
		GUI.Label(new Rect(Screen.width / 2 - 40, 22, 100, 30), m_bestLapThisSessionString, m_timerStyle);
		GUI.Label(new Rect(Screen.width / 2 + 210, 22, 100, 30), m_bestLapString, m_timerStyle);	    					
	}
		
}
