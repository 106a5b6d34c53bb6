/*
 * Keeps the lap and race times of the current race, converts second counts to minute-and-second
 * text, and provides a frame-driven stopwatch. LapTimeModel seeds its best lap and best race from
 * GameSystem's current race and resets when a level-load-complete message arrives. Most setters
 * truncate times to hundredths through Utilities, and new bests are written back to the current
 * race. Timer accumulates Time.deltaTime only while it is running and only when its Update is
 * called, counting up or down.
 */
using System;
using UnityEngine;
using BrakeToWinModel;

namespace CaltaNex{
	public class LapTimeModel {

		private float m_bestLap;
		private float m_lastLap;
		private float m_lap1;
		private float m_lap2;
		private float m_lap3;
		private float m_bestLapThisSession;
		private float m_lapTime;
		private int m_lapNumber;
		private bool m_isLapMode;
		private float m_bestRace;
		private float m_lastRace;

		/// <summary>
		/// The constructor subscribes and resets at once, so GameSystem and its CurrentRace must
		/// already exist when the model is created.
		/// </summary>
		public LapTimeModel () {
			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messaging.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
			ResetAllTimes ();
		}
		

		~LapTimeModel () {
			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messaging.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		}
		
		
		private void HandleMessagingOnGenericMessage (Message message)
		{
			// A finished level load clears the times and rereads the stored bests from the current
			// race.
			if (message.token == StreamingSystem.LEVEL_LOAD_COMPLETE) {
				ResetAllTimes ();
			}
		}


		public void ResetAllTimes () {
			
			GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem> () as GameSystem;
			
			// Bests are seeded from the current race, and every other time starts at 0, which
			// LapTime treats as no time yet.
			m_bestLap = gameSystem.CurrentRace.bestLapMS;
			m_lastLap = 0f;
			m_lap1 = 0f;
			m_lap2 = 0f;
			m_lap3 = 0f;
			m_bestLapThisSession = 0f;
			m_lapTime = 0f;
			m_lapNumber = 0;
			m_isLapMode = false;
			
			m_bestRace = gameSystem.CurrentRace.bestRaceMS;
			m_lastRace = 0f;
		}

		private void Initialise () {
		}
		
		public void SetLastRace (float lastRaceTime) {
			// Example: 83.456 becomes 8345 hundredths and is stored as about 83.45, so the value
			// is truncated, not rounded.
			long val = Utilities.FloatToLong (lastRaceTime);
			m_lastRace = Utilities.LongToFloat (val);
			
		}
		public float GetLastRace () {
			return m_lastRace;
		}

		public void SetBestRace (float bestRaceTime, bool broadcast) {
			
			long val = Utilities.FloatToLong (bestRaceTime);
			m_bestRace = Utilities.LongToFloat (val);
			
			GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem> () as GameSystem;
			// The truncated value is written to the current race before the optional broadcast, so
			// GameSystem holds it either way.
			gameSystem.CurrentRace.bestRaceMS = m_bestRace;
			
			if (!broadcast)								 //don't update for each lap the player has completed
				return;

			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem> () as MessageSystem;
			messaging.DispatchMessage (Common.BEST_RACE_TIME_UPDATED, null, m_bestRace);			//only broadcast when necessary
		}
		
		public float GetBestRace () {
			return m_bestRace;
		}
		
		public void SetLapMode (bool lapMode) {
			m_isLapMode = lapMode;
		}
		
		public bool IsLapMode () {
			return m_isLapMode;
		}

		public void SetLapNumber (int lapNumber) {
			m_lapNumber = lapNumber;
		}
		public int GetLapNumber () {
			return m_lapNumber;
		}
		
		public void SetLapTime (float lapTime) {
			// Lap time is stored without truncation, since LapTime sets it every frame while the
			// timer runs.
			m_lapTime = lapTime;	
		}
		public float GetLapTime () {
			return m_lapTime;
		}
		
		public void SetLap1 (float lap1Time) {
			long val = Utilities.FloatToLong (lap1Time);
			m_lap1 = Utilities.LongToFloat (val);
		}
		public float GetLap1 () {
			return m_lap1;
		}

		public void SetLap2 (float lap2Time) {
			long val = Utilities.FloatToLong (lap2Time);
			m_lap2 = Utilities.LongToFloat (val);
		}
		public float GetLap2 () {
			return m_lap2;
		}

		public void SetLap3 (float lap3Time) {
			long val = Utilities.FloatToLong (lap3Time);
			m_lap3 = Utilities.LongToFloat (val);
		}
		public float GetLap3 () {
			return m_lap3;
		}
		
		public void SetLastLap (float lastLapTime) {
			long val = Utilities.FloatToLong (lastLapTime);
			m_lastLap = Utilities.LongToFloat (val);
		}
		public float GetLastLap () {
			return m_lastLap;
		}
		
		public void SetBestLapThisSession (float bestLapThisSessionTime) {
			long val = Utilities.FloatToLong (bestLapThisSessionTime);
			m_bestLapThisSession = Utilities.LongToFloat (val);
		}
		public float GetBestLapThisSession () {
			return m_bestLapThisSession;
		}
		
		public void SetBestLap (float bestLapTime) {
			long val = Utilities.FloatToLong (bestLapTime);
			m_bestLap = Utilities.LongToFloat (val);
			
			GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem> () as GameSystem;
			// Unlike SetBestRace, a new best lap is always written to the current race and
			// broadcast.
			gameSystem.CurrentRace.bestLapMS = m_bestLap;
			
			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem> () as MessageSystem;
			messaging.DispatchMessage (Common.BEST_LAP_TIME_UPDATED, null, m_bestLap);
		}
		public float GetBestLap () {
			return m_bestLap;
			
		}
	}

	public static class SecondsToMinutesConverter{

		/// <summary>
		/// Splits seconds into whole minutes and the remainder: 125.5 gives 2 minutes and 5.5
		/// seconds. A negative input gives a negative remainder, since % keeps the sign.
		/// </summary>
		public static void ConvertSecondsToMinutes(float rawSeconds, out int minutes, out float seconds){
			seconds = rawSeconds % 60;
			minutes = ((int)(rawSeconds - seconds) / 60);
		}

		public static string ConvertSecondsToMinutes(float rawSeconds) {
			float seconds = rawSeconds % 60;
			int minutes = ((int)(rawSeconds - seconds) / 60);
			// Seconds get two digits on each side of the point, and the point becomes a colon:
			// 65.25 gives 01:05:25.
			string sec = seconds.ToString ("00.00", System.Globalization.CultureInfo.InvariantCulture);
			string[] arrSec = sec.Split(new char[] { '.' });
			return minutes.ToString("00") + ":" + arrSec[0] + ":" + arrSec[1];
		}

		public static string GetTimeStampFromSeconds(float rawSeconds) {
			// Builds a DateTime from the elapsed ticks to reuse its formatting, so minutes wrap
			// after an hour and ff shows hundredths. A negative value throws, because DateTime
			// rejects negative ticks.
			DateTime dt = new DateTime(TimeSpan.FromSeconds(rawSeconds).Ticks);
			return dt.ToString("mm:ss:ff");
		}

	}
	
	public class Timer {
		/// <summary>
		/// The running state is set first and the time and direction afterwards, so a new timer
		/// reads zero and counts up.
		/// </summary>
		public Timer(bool startTimer){
			if(startTimer){
				StartTimer();
			}
			else
			{
				PauseTimer();
			}
			
			m_rawTimeSeconds = 0f;
			m_isCountDown = false;
		}
		
		public void Update(){
			if(m_running){
				
				if(m_isCountDown){
					// Counting down continues below zero, and LapTime checks for a negative value
					// itself.
					m_rawTimeSeconds -= Time.deltaTime;	
				}
				else{
					m_rawTimeSeconds += Time.deltaTime;	
				}
				
			}
		}

		public void SetCountDownMode(bool countDownMode){
			m_isCountDown = countDownMode;
		}

		public bool IsCountDownMode(){
			return m_isCountDown;
		}
		
		public void ResetTimer(){
			m_rawTimeSeconds = 0f;
		}

		public void ResetTimerToValue(float timeToResetTo){
			m_rawTimeSeconds = timeToResetTo;
		}
		
		public void PauseTimer(){
			m_running = false;
		}
		
		public void StartTimer(){
			m_running = true;
		}
		
		public float GetRawTimeSeconds(){
			return m_rawTimeSeconds;
		}
		
		public string GetRawTimeSecondsAsAString(){
			return m_rawTimeSeconds.ToString("00.00");
		}
		
		public string GetTimeMinutesAndSecondsCombinedAsString(){
			return SecondsToMinutesConverter.ConvertSecondsToMinutes(m_rawTimeSeconds);
		}
		
		public bool IsTimerRunning(){
			return m_running;
		}		
		
		private float m_rawTimeSeconds;
		private bool m_running;
		private bool m_isCountDown;
	}
	
}
