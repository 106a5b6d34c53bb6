using UnityEngine;
namespace BrakeToWinModel
{
	/// <summary>
	/// LevelRegistry is a simple utility class that broadcasts different registered
	/// objects to different game objects in the scene.
	/// </summary>
	public class LevelRegistry
	{

		private GameObject m_carInstance;

		public LevelRegistry()
		{
            
		}//Initializaiton

        /// <summary>
        /// Gets or sets the instance of the car in play.
        /// </summary>
        /// <value>The car instance.</value>
        public GameObject CarInstance
        {
            get { return m_carInstance; }
			set
			{
				// Setting the same car again sends no CAR_CONFIGURED broadcast.
				if (value == m_carInstance) return;
				
				m_carInstance = value;
				BroadcastMessage(Common.CAR_CONFIGURED, m_carInstance);
			}
        }

        /// <summary>
        /// Empties the registo of all Gameobjects
        /// </summary>
        public void ClearRegistry()
		{
            // Clears without a broadcast, so listeners are not told the car has gone.
            m_carInstance = null;
		}

		private void BroadcastMessage(string message, object instance)
		{
			MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messageSystem.DispatchMessage(message, this, instance);
		}
	}
}
