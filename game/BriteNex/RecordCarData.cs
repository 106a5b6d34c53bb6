/*
 * Samples the car's position, rotation and lap time into a list of GhostModel entries, roughly
 * every 0.3 seconds while recording is on. The car comes from the game registry if it already
 * exists, otherwise from the first CAR_CONFIGURED message, after which the handler unsubscribes.
 * During an explosion, sampling follows the ragdoll transform passed in, then switches back to the
 * car. The owner must call Update each frame, Record switches sampling on and off, and the list
 * only shrinks through ResetList.
 */
using UnityEngine;
using System.Collections.Generic;
using CaltaNex;
using BrakeToWinModel;

namespace BriteNex
{
    public class RecordCarData
    {
		 private Transform m_activeCar;         
         private Transform m_defaultCar;
		 private bool m_record;

		 private List<GhostModel> m_recordedList;

		 /// <summary>
		 /// Time gathered since the last sample, compared against m_stepForRecording.
		 /// </summary>
		 private float m_deltaRecordTimer;
		 private float m_stepForRecording;        

		public RecordCarData()
		{
            m_recordedList = new List<GhostModel>();
			m_record = false;      
			m_deltaRecordTimer = 0.0f;
			m_stepForRecording = 0.3f;
            GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
            GameObject car = gameSystem.Registry.CarInstance;
            if (car == null)
            {
                MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
                // No car yet, so the car is taken from the configuration message instead.
                messageSystem.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
            }
            else
            {
               
                InitialiseRecord(car);
            }

            EventManagerJavaScript.onCarExplosion += OnCarExplosion;
            EventManagerJavaScript.onCarFinishedExploding += OnCarFinishedExploding;
		}

        ~RecordCarData()
        {
            EventManagerJavaScript.onCarExplosion -= OnCarExplosion;
            EventManagerJavaScript.onCarFinishedExploding -= OnCarFinishedExploding;
        }

        void OnCarExplosion(Transform ragDollTransform)
        {
            m_activeCar = ragDollTransform;
        }

        void OnCarFinishedExploding()
        {
            m_activeCar = m_defaultCar;
        }

        void HandleMessagingOnGenericMessage(Message message)
        {
            if (message.token == Common.CAR_CONFIGURED)
            {
                GameObject car = message.message as GameObject ;
                InitialiseRecord(car);

                MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
                // Removing a newly built delegate for the same method and target unsubscribes the
                // earlier one, because delegates compare equal on method and target.
                messageSystem.OnGenericMessage -=new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
            }
        }

        void InitialiseRecord(GameObject car)
        {
            m_activeCar = car.transform;
            m_defaultCar = m_activeCar;
        }


        public void Update()
		{
			
			if (!m_record || m_activeCar==null) return;
			
			m_deltaRecordTimer += Time.deltaTime;
			
			// At 30 fps, a sample is taken about every ninth or tenth frame. The timer restarts at
			// zero, so the time past 0.3 s is dropped.
			if (m_deltaRecordTimer < m_stepForRecording) return;
		
			LapTimeModel lapTimeModel = ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel;

            // Rotation is stored as the raw quaternion components x, y, z and w, alongside the lap
            // time at the moment of sampling.
            m_recordedList.Add(new GhostModel(m_activeCar.position.x, m_activeCar.position.y, m_activeCar.position.z,
                m_activeCar.rotation.x, m_activeCar.rotation.y, m_activeCar.rotation.z, m_activeCar.rotation.w,
                 lapTimeModel.GetLapTime()));

            m_deltaRecordTimer = 0.0f;
		}
		
		public void Record(bool record)
		{
			m_record = record;
		}

		public bool IsRecording()
		{
			return m_record;
		}

		public List<GhostModel> GetRecordedList()
		{
			// Returns the live list, not a copy, so ResetList also empties a list a caller is
			// holding.
			return m_recordedList;
		}
		
		public void ResetList()
		{
			m_recordedList.Clear();
		}

    }
}
