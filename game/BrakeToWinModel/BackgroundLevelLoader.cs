/*
 * Loads a Unity level asynchronously in the background, driving a CoroutineScheduler by hand from
 * MessageSystem update ticks instead of from a MonoBehaviour. Load checks that the level can be
 * streamed, starts the LoadLevel coroutine and subscribes the tick handler. Each tick advances the
 * scheduler with the current frame count and time. The handler unsubscribes once the async
 * operation reports done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


namespace BrakeToWinModel
{
	public class BackgroundLevelLoader
	{
		public BackgroundLevelLoader()
		{
			m_scheduler = new CoroutineScheduler();

		}

		public bool LevelLoadingInProgress {
			get{return ((m_loader_handle != null) ? !m_loader_handle.isDone : false);}
		}
	

		public void Load (string levelName)
		{

			// A call made while this loader's level is still loading is ignored, so one loader
			// loads one level at a time.
			if (!LevelLoadingInProgress) {

				this.levelName = levelName;
	
				//check that level exists (if not LOUDLY fail)
				if (!Application.CanStreamedLevelBeLoaded (levelName))
					throw(new Exception("level: " + levelName + "can't be streamed"));

				m_scheduler.StartCoroutine(LoadLevel(levelName));
			
				MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
				messaging.UpdateTick += new MessageSystem.TickHandler(messaging_UpdateTick);
			}
		}

		private void messaging_UpdateTick (object sender, EventArgs e)
		{

			m_scheduler.UpdateAllCoroutines(Time.frameCount, Time.time);	

			//once we're done stop ticking over
			if(m_loader_handle != null){
				if(m_loader_handle.isDone){
					MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
					messaging.UpdateTick -= new MessageSystem.TickHandler(messaging_UpdateTick);
				}
			}

		}


		IEnumerator LoadLevel (string levelName)
		{

			MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;

			m_loader_handle = Application.LoadLevelAsync (levelName);

			messaging.DispatchMessage(StreamingSystem.LEVEL_LOAD_PROGRESS, this, m_loader_handle.progress);

			// Yields the operation wrapped for the scheduler; the completion message below is sent
			// when the scheduler resumes the coroutine.
			yield return new UnityASyncOpWrapper (m_loader_handle);

			messaging.DispatchMessage(StreamingSystem.LEVEL_LOAD_COMPLETE, this, m_loader_handle.progress);
		}

		public string levelName;
		private CoroutineScheduler m_scheduler;
		private AsyncOperation m_loader_handle;
	}

}
