/*
 * Runs the pause menu. Its panel is shown when the menu state becomes pauseMenu and hidden for any
 * other state, and its buttons send settings, resume, restart and quit messages. The class
 * subscribes in Start and unsubscribes in OnDestroy, so it still hears state changes while
 * deactivated. Showing the screen schedules one pass in the next Update that switches each
 * button's collider off and back on.
 */
using UnityEngine;
using BrakeToWinModel;

public class OptionsController : MonoBehaviour {
	
	public Transform backToRaceButton;
	public Transform resetRaceButton;
	public Transform settingsButton;
	public Transform quitButton;
	
	public GameObject quitRaceButton;

	private Transform objTransform;
	private GameObject thisGameObject;
	
	public static string SHOW_OPTIONSCREEN = "showOptionsScreen";
	
	private UIPanel panel;
	
	private GameSystem game;
	
	/// <summary>
	/// Starts true, so the collider pass in Update runs only after the screen has been shown.
	/// </summary>
	private bool checkedCollider = true;
	
	void OnDestroy()
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void Start () {
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		objTransform = this.transform;
		thisGameObject = objTransform.gameObject;
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		panel = transform.gameObject.GetComponent<UIPanel>();
		
		// Each child must exist under exactly these names, or FindChild returns null and reading
		// its transform fails.
		backToRaceButton = transform.FindChild("Resume Button").transform;
		resetRaceButton = transform.FindChild("Restart Race Button").transform;
		settingsButton = transform.FindChild("Settings Button").transform;
		quitButton = transform.FindChild("Qut Race Button").transform;
		
		HideOptionsScreen();
		
		// Invoke runs the method by its string name a tenth of a second after Start.
		this.Invoke("TurnOffExpensiveScripts", 0.1f);
	}
	
	
	private void TurnOffExpensiveScripts()
	{
		GUIUtils.TurnOffExpensiveScripts(this.transform);
	}
	
	void HandleMessagingOnGenericMessage(Message message)
	{		
		if(message.token == Common.MENU_STATE_CHANGE)
		{
			// Fetches GameSystem here as well if the field is still unset when a message arrives.
			if(game == null) game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
			
			switch(game.CurrentMenuState)
			{
				case GameSystem.GameMenuState.pauseMenu : ShowOptionsScreen(); break;
				default : HideOptionsScreen(); break;
			}
		}
	}
	
	private void ShowOptionsScreen()
	{
		if(!thisGameObject.activeSelf) thisGameObject.SetActive(true);
		
		panel.alpha = 1;
		checkedCollider = false;
	}
	
	private void ColliderEnabledCheck()
	{
		backToRaceButton.collider.enabled = false;
		backToRaceButton.collider.enabled = true;
		
		resetRaceButton.collider.enabled = false;
		resetRaceButton.collider.enabled = true;
		
		settingsButton.collider.enabled = false;
		settingsButton.collider.enabled = true;
		
		quitButton.collider.enabled = false;
		quitButton.collider.enabled = true;
		
	}
	
	void Update()
	{
		if(!checkedCollider)
		{
			checkedCollider = true;
			ColliderEnabledCheck();
		}
	}
	
	private void HideOptionsScreen()
	{
		panel.alpha = 0;
		thisGameObject.SetActive(false);
	}
	
	public void OpenSettings()
	{
		// The state is stored before the message, so any handler that reads CurrentMenuState sees
		// settings. For this class's own handler, that state means hide.
		game.CurrentMenuState = GameSystem.GameMenuState.settings;
		Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.settings);
	}
	
	public void Resume()
	{
		//set game mode back to playing etc.
		Message(GameGUIController.UNPAUSE_GAME, this, this );
	}
	
	public void RestartRace()
	{
		//tell the player to restart
		Message(GameGUIController.RESET_RACE, this, this);
	}
	
	public void QuitRace()
	{
		Message(GameGUIController.QUIT_RACE, this, this);
	}
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}
}
