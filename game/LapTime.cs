using UnityEngine;
using CaltaNex;
using BrakeToWinModel;

/**
 * The timer for inside the game.
 */


public class LapTime : MonoBehaviour {

	private Timer m_handleTimer;
	private LapTimeModel m_lapTimeModel;
	/// <summary>
	/// Cleared when the race ends so further lap-end messages are ignored until a restart.
	/// </summary>
	private bool m_isGameMode = true;
	
	private void Start () {
		
		//set normal mode
		m_handleTimer = new Timer(false);

		// check game mode
		GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem> () as GameSystem;
		GameSystem.GameMode mode = gameSystem.CurrentGameMode;
		
		//collectible mode on
		if (mode == GameSystem.GameMode.collectible) {
			m_handleTimer.SetCountDownMode (true);
			// Collectible mode counts down from 30 seconds.
			m_handleTimer.ResetTimerToValue(30f);
	    }

		//normal race mode on
		else {
			m_handleTimer.SetCountDownMode (false);
		}

		//model - some stuff related to the UI timer
		m_lapTimeModel = ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel;		
	}

	private void OnDestroy (){
		m_lapTimeModel.ResetAllTimes ();
	}

	private void OnEnable () {				
		MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messaging.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		EventManagerJavaScript.onRaceRestarted += new EventManagerJavaScript.RaceRestartedHandler(RaceRestarted);
	}
	
	private void OnDisable () {
		MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messaging.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);	

		EventManagerJavaScript.onRaceRestarted -= new EventManagerJavaScript.RaceRestartedHandler(RaceRestarted);
	}
	
	
	private void HandleMessagingOnGenericMessage (Message message)
	{		
		if (message.token == Common.LAP_END) {

			if(m_isGameMode == false)
				return;

			HandleTimer ();	
		}

		if (message.token == Common.RACE_ENDED) {
			m_isGameMode = false;
		}

		if (message.token == GameSystem.RACES_COMPLETE) {
			// Waits out the fade before moving on to the next scene.
			Invoke("LoadNextScene", Common.FADE_TIME);
		}

		if (message.token == Common.RESTART_RACE){
			RaceRestarted();
		}

		if (message.token == GameGUIController.SET_GAME_MODE) {

			string gameMode = (string)message.message;
			
			//collectible mode on
			if (gameMode == Common.GAME_MODE_COLLECTIBLE) {
				m_handleTimer.SetCountDownMode (true);
				m_handleTimer.ResetTimerToValue(30f);
			}
			//normal race mode on
			else {
				m_handleTimer.SetCountDownMode (false);
				// Race mode counts up from zero.
				m_handleTimer.ResetTimerToValue(0f);
			}
		}
	}

	private void LoadNextScene () {
		GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem> () as GameSystem;
		gameSystem.LoadNextScene();
	}

	// restart the timer without destroying components etc
	private void RaceRestarted () {
		//reset timer
		m_handleTimer.PauseTimer ();
		m_handleTimer.ResetTimer ();
		
		// check game mode
		GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		//collectible mode reset to 30 secs
		if(gameSystem.CurrentGameMode == GameSystem.GameMode.collectible){
			m_handleTimer.ResetTimerToValue(30f);
		}
		
		//model
		m_lapTimeModel.SetLapTime (0f);
		m_lapTimeModel.SetLapNumber (0);
		m_lapTimeModel.SetLap1 (0f);
		m_lapTimeModel.SetLap2 (0f);
		m_lapTimeModel.SetLap3 (0f);
		m_lapTimeModel.SetBestLapThisSession (0);
		m_isGameMode = true;
	}
	
	// Update is called once per frame
	private void Update () {

		if (!m_handleTimer.IsTimerRunning ())
						return;

		m_handleTimer.Update();

		if (m_lapTimeModel.IsLapMode ()) {
			m_lapTimeModel.SetLapTime(m_handleTimer.GetRawTimeSeconds());

		} else {
			// Race mode shows the total so far: for example, in lap 3 with laps of 40 and 42
			// seconds and 10 seconds elapsed, it shows 92.
			m_lapTimeModel.SetLapTime(m_handleTimer.GetRawTimeSeconds() + m_lapTimeModel.GetLap1() + m_lapTimeModel.GetLap2());

		}

	
		//for countdown mode stop at zero and throw race ended message
		if (m_handleTimer.IsCountDownMode () && m_lapTimeModel.GetLapTime() < 0f) {
		
		MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messaging.DispatchMessage(Common.RACE_ENDED, this, this);

		EventManagerJavaScript.BroadcastRaceFinished();

		// Pausing stops this check, so the end message is sent only once.
		m_handleTimer.PauseTimer();
		}
		
	}	
	
	private void HandleTimer () {	
		
		//check timer running
		if (m_handleTimer.IsTimerRunning ()) {			

			//countdown timer (countdown timer has no laps)
			if(m_handleTimer.IsCountDownMode()){
			}
			//normal timer (can have laps, can have overall race time)
			else{
				
				//all timers need this
				m_lapTimeModel.SetLastLap(m_handleTimer.GetRawTimeSeconds());
				
				
				//update best lap
				if(m_lapTimeModel.IsLapMode()){
					if(m_lapTimeModel.GetBestLapThisSession() > m_lapTimeModel.GetLastLap() || m_lapTimeModel.GetBestLapThisSession() == 0){
						m_lapTimeModel.SetBestLapThisSession (m_lapTimeModel.GetLastLap ());
					}
					
					if(m_lapTimeModel.GetBestLap() > m_lapTimeModel.GetBestLapThisSession() || m_lapTimeModel.GetBestLap() == 0){
						m_lapTimeModel.SetBestLap (m_lapTimeModel.GetBestLapThisSession ());
					}
					
				}				
				
				//race timer (no laps, total)
				else{
					
					// >=2 laps - get the best lap
					if(m_lapTimeModel.GetLapNumber() > 0){
						if(m_lapTimeModel.GetBestLapThisSession() > m_lapTimeModel.GetLastLap() || m_lapTimeModel.GetBestLapThisSession() == 0){
							m_lapTimeModel.SetBestLapThisSession (m_lapTimeModel.GetLastLap ());
						}
						
						if(m_lapTimeModel.GetBestLap() > m_lapTimeModel.GetLastLap() || m_lapTimeModel.GetBestLap() == 0){
							m_lapTimeModel.SetBestLap (m_lapTimeModel.GetLastLap ());
						}
					}

					//3 laps - tally up the race time for race lap timer
					if(m_lapTimeModel.GetLapNumber() == 3){

						// The lap time here is still the running race total, because it is cleared
						// only below.
						m_lapTimeModel.SetLastRace(m_lapTimeModel.GetLapTime ());
												
						if(m_lapTimeModel.GetBestRace () > m_lapTimeModel.GetLastRace() || m_lapTimeModel.GetBestRace () == 0){
							m_lapTimeModel.SetBestRace (m_lapTimeModel.GetLastRace (), true);
						}

					}

				}
				
				//all timers need the following
				//reset timer and update laps
				m_lapTimeModel.SetLapTime(0f);
				// The lap time must be read before this reset, since it is recorded as the last
				// lap above.
				m_handleTimer.ResetTimer();
				
				//update the best lap
				if(m_lapTimeModel.GetBestLap() > m_lapTimeModel.GetLastLap() || m_lapTimeModel.GetBestLap() == 0){
					m_lapTimeModel.SetBestLap (m_lapTimeModel.GetLastLap ());
				}
				
				//store the lap time
				if(m_lapTimeModel.GetLapNumber() == 1){
					m_lapTimeModel.SetLap1 (m_lapTimeModel.GetLastLap ());
				}
				
				//store the lap time
				if(m_lapTimeModel.GetLapNumber() == 2){
					m_lapTimeModel.SetLap2 (m_lapTimeModel.GetLastLap ());
				}

				//store the lap time
				if(m_lapTimeModel.GetLapNumber() == 3){
					m_lapTimeModel.SetLap3 (m_lapTimeModel.GetLastLap ());
				}
				
				//update the lap number
				m_lapTimeModel.SetLapNumber(m_lapTimeModel.GetLapNumber() + 1);			

								
				//game ends, pause the game and send along the finish message
				if(m_lapTimeModel.GetLapNumber() == 4){
					m_handleTimer.PauseTimer();						//stop the timer
					m_handleTimer.ResetTimer();						//reset the timer
					
					MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
					messaging.DispatchMessage(Common.RACE_ENDED, this, this);

					EventManagerJavaScript.BroadcastRaceFinished();
					
				}
				
				
			}
			
		}
		//start timer if not
		else {
			m_handleTimer.StartTimer();
			// Lap numbers start at 1 on the first lap-end message, which only starts the clock.
			m_lapTimeModel.SetLapNumber(1);
		}		
		

		MessageSystem messagingTimes = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messagingTimes.DispatchMessage(Common.TIMES_UPDATED, this, this);		

	}
	
}
