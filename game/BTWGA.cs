/*
 * Forwards game activity to Google Analytics. Awake takes over the tracker assigned in the
 * inspector, starts a session and logs the splash screen. It also reports installation checks from
 * an Android plugin class and from Unity's genuine check, and keeps both this component and the
 * tracker's object across scene loads. Start subscribes to the message system and fetches the game
 * system. After that, menu changes become screen views and profile and car messages become events.
 */
using UnityEngine;
using BrakeToWinModel;


public class BTWGA : MonoBehaviour {

	private GoogleAnalyticsV3 m_ga;
	private BrakeToWinModel.GameSystem game;
	
	void Start()
	{
		BrakeToWinModel.MessageSystem m_messageSystem = ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;
		// Listen to messages from the message system.
		m_messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		
		game = ModelLocator.GetModelInstance <GameSystem>() as GameSystem;
	}
	
	public GoogleAnalyticsV3 googleAnalytics;
	private string currentScene;
	
	void Awake () {
		
		// If no tracker is assigned, m_ga stays null and every later logging call in this class is
		// skipped.
		if(googleAnalytics != null && m_ga == null)
		{
			m_ga = googleAnalytics;
			
			m_ga.StartSession();
			m_ga.DispatchHits();
			DontDestroyOnLoad(m_ga.gameObject);
	        m_ga.LogScreen("Splash");
		}
		else
		{
			Debug.LogError("Google Analytics Not Attached to Game System");
		}
		
        // Attaches the current thread to the Java VM before the plugin class is created through
        // JNI.
        AndroidJNI.AttachCurrentThread();
        AndroidJavaClass pluginClass = new AndroidJavaClass("com.melremex.braketowin.BTWPlugin");
        if(pluginClass != null)
        {
            // The label and value hold the negated plugin result, while custom dimension 1 holds
            // the result as returned.
            Debug.Log("Installation valid ? " +
                      (!(pluginClass.CallStatic<bool>("checkArrr"))).ToString());
			if(m_ga != null)
				m_ga.LogEvent(new EventHitBuilder()
				              .SetEventCategory("Installation")
				              .SetEventAction("Valid")
				              .SetEventLabel((!(pluginClass.CallStatic<bool>("checkArrr"))).ToString())
				              .SetEventValue(System.Convert.ToInt32(!(pluginClass.CallStatic<bool>("checkArrr"))))
				              .SetCustomDimension(1, pluginClass.CallStatic<bool>("checkArrr").ToString()));
        }
		
		// Application.genuine is read only when the check is available and there is analytics to
		// log it to.
		if (m_ga != null && Application.genuineCheckAvailable)
		{
			m_ga.LogEvent("Installation", "Genuine Check Available", "true", 0);
			m_ga.LogEvent(new EventHitBuilder()
			              .SetEventCategory("Installation")
			              .SetEventAction("Genuine")
			              .SetEventLabel(Application.genuine.ToString())
			              .SetEventValue(System.Convert.ToInt32(Application.genuine))
			              .SetCustomDimension(1, Application.genuine.ToString()));
		}
		else if (m_ga != null)
		{
			m_ga.LogEvent("Installation", "Genuine Check Available", "false", 0);
		}
			
		DontDestroyOnLoad(this);
	}
	
	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.message == null) return;
		// Events are dropped while no analytics object has been taken over in Awake.
		if(m_ga == null) return;
		string tempString = string.Empty;
		
		if(message.token == Common.MENU_STATE_CHANGE)
		{
			// Menu changes during forward or backward loading are ignored, so only settled menu
			// states are logged.
			if(game.CurrentMenuState == GameSystem.GameMenuState.loadingForward ||
				game.CurrentMenuState == GameSystem.GameMenuState.loadingBackward)
				return;
			
			if (game.CurrentState == GameSystem.GameSystemState.gameState)
			{
				tempString = game.CurrentRace.name + ": " + game.CurrentRace.opponentName;
			}
			else
			{
				tempString = "Main Menu";
			}
			
			// Screens are named "race name: opponent name - menu state" in a race, otherwise "Main
			// Menu - menu state".
			tempString += " - " + game.CurrentMenuState;
			m_ga.LogScreen(tempString);
		}
		
		if(message.token == Common.CREATE_PROFILE)
		{
			m_ga.LogEvent("Profile", "Create", message.message.ToString(), 0);
		}		
		
		
		if(message.token == Common.DELETE_PROFILE)
		{
			m_ga.LogEvent("Profile", "Delete", message.message.ToString(), 0);
		}	
		
		if(message.token == Common.SELECT_PROFILE)
		{
			m_ga.LogEvent("Profile", "Select", message.message.ToString(), 0);
		}		
		// Car selection carries a Guid resolved to the car model's name; a colour message's string
		// form is parsed as a Guid and looked up in the game system.
		if(message.token == GarageController.CAR_SELECTED)
		{
			m_ga.LogEvent("Car", "Equip", 
			              CarFactory.GetCarDataModel ((System.Guid)message.message).name, 0);
		}
		if(message.token == GarageController.SET_CAR_COLOUR)
		{
			m_ga.LogEvent("Car", "Set Color", 
			              game.GetColourFromGuid(new System.Guid(message.message.ToString())).name, 0);
		}
	}
}
