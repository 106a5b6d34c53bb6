/*
 * Starts a challenge race from the mode menu. Each difficulty button sends its difficulty index
 * (0, 1 or 2) and then runs Race, which sets the challenge game mode, moves the menu to preRace
 * and announces the new state. GameSystem is fetched in OnEnable, so Race relies on that having
 * run. The message subscription is held only while the panel is enabled.
 */
using UnityEngine;
using BrakeToWinModel;

public class ChallengePanel : MonoBehaviour {

	public UILabel opponentNameLabel;
	public UILabel prizeMoneyLabel;
	
	public Transform carousel;
	
	public UILabel progressLabel;
	public UISlider allRacesSlider;
	public UISlider currentRaceSlider;
	public GameObject sliderBase;
	
	public GameObject raceButton;
	public GameObject[] difficultyButtons;
	
	public GameObject cashIconsNormal;
	public GameObject cashIconsDifficultySelect;
	
	public UILabel easyPrize;
	public UILabel mediumPrize;
	public UILabel hardPrize;
	

	public static string POPULATE_CHALLENGEPANEL = "populateChallengePanel";
	
	private GameSystem game;
	
	private void OnEnable()
	{
		// Register for message events.
		game = ModelLocator.GetModelInstance<GameSystem> () as GameSystem;
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
			
	private void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	void HandleMessagingOnGenericMessage(Message message)
	{
		
	}

	public void Race() {
		Debug.Log("CHALLENGE RACE");
	Message(GameGUIController.SET_GAME_MODE, this, Common.GAME_MODE_CHALLENGE);

		// The state is stored before the change message is sent, so listeners that read
		// CurrentMenuState already see preRace.
		game.CurrentMenuState = GameSystem.GameMenuState.preRace;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		
	}
	
	public void RaceEasy() {
		// The difficulty goes out before Race, so it is already set when the mode and menu state
		// change.
		Message(GameGUIController.SET_CHALLENGE_DIFFICULTY, this, 0);
			Race();
	}
	
	public void RaceMedium() {
		Message(GameGUIController.SET_CHALLENGE_DIFFICULTY, this, 1);
			Race();
	}
	
	public void RaceHard() {
		Message(GameGUIController.SET_CHALLENGE_DIFFICULTY, this, 2);
			Race();
	}
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}
}
