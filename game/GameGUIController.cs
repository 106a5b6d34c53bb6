/*
 * Runs the race scene's flow. It listens on the shared MessageSystem for race tokens, sets
 * game.CurrentMenuState and announces each change with a MENU_STATE_CHANGE message. It also relays
 * the countdown, pre-race and finish states to EventManagerJavaScript. OnEnable caches game and
 * wires the listeners, and Start relies on that. Start then marks the state as loading forward and
 * runs Setup, which prepares the race and sends the car's colour. Speed readings come in through
 * OnSpeed and go to the race GUI in km/h.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;

public class GameGUIController : MonoBehaviour {
	/// <summary>
	/// The message handler below checks most of these tokens; SETUP_COUNTDOWN, GET_COLLECTIBLES and
	/// GET_PRIZE_MONEY are not checked there.
	/// </summary>
	public static string PAUSE_GAME = "pauseGame";
	public static string UNPAUSE_GAME = "unPauseGame";
	public static string START_RACE = "startRace";
	public static string QUIT_RACE = "quitRace";
	public static string RESET_RACE = "resetRace";
	public static string RESET_CAR = "resetCar";
	public static string GET_COLLECTIBLES = "getCollectibles";
	public static string GET_PRIZE_MONEY = "getPrizeMoney";
	
	public static string SETUP_COUNTDOWN = "setupCountdown";
	
	public static string SET_GAME_MODE = "setGameMode";
	public static string SET_CHALLENGE_DIFFICULTY = "setChallengeDifficulty";
	
	private GameSystem game;
	private RaceControls raceControls;
	private GhostMovement ghost;
	
	private float oldSpeed = 0;
	/// <summary>
	/// Multiplies the incoming speed into km/h; for example, 10 becomes 36.
	/// </summary>
	public float convertToKMH = 3.6f;
	
	private GhostManager ghostManager;
	
	public int testTime = 0;
	
	#region Enable Messaging
	void OnEnable() {
		// Every direct child is re-enabled each time this object is enabled.
		for (int i = 0; i < transform.childCount; i++) {
			this.transform.GetChild(i).gameObject.SetActive(true);
		}
		
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		if (Application.isEditor) {
			if (GameObject.Find("ContextLauncher") == null) {
				Debug.LogWarning("Scene not loaded from Splash screen, manually caching perks");
			}
		}
		
		raceControls = gameObject.GetComponent<RaceControls>();
		
		RaceResultsManager rrm = ModelLocator.GetModelInstance<RaceResultsManager>() as RaceResultsManager;
		rrm.SetGameSystem();
		
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage += new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		// OnDisable removes both this subscription and the message handler.
		EventManagerJavaScript.onSpeed += OnSpeed;
	}
	
	void OnDisable() {
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage -= new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		EventManagerJavaScript.onSpeed -= OnSpeed;
	}
	
	#endregion
	#region Setup
	void Start() {
		// Start runs after OnEnable, so game is already set here.
		game.CurrentMenuState = GameSystem.GameMenuState.loadingForward;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		StartCoroutine("Setup");
	}
	
	IEnumerator Setup() {
		
		raceControls.SetupRace();
		
		CarDataModel carData = CarFactory.GetCarDataModel(game.GetCurrentCar());
		// The car's current colour is looked up by its Guid, and its modelID string is sent as the
		// payload.
		ColourDataModel tempColour = game.GetColourFromGuid(carData.currentColour);
		Message(CarColourSettings.SET_CAR_COLOUR, this, tempColour.modelID.ToString());
		
		// The coroutine does all of its work before this single yield.
		yield return new WaitForSeconds(0.0001f);
	}
	#endregion
	#region Messaging
	
	void HandleMessagingOnGenericMessage (Message message){
		if (message.token == Common.MENU_STATE_CHANGE) {
			
			// The switch reads game.CurrentMenuState instead of the payload. This class's own
			// state messages reach it too: RaceOver sets postRace, and its message makes this
			// handler call BroadcastRaceFinished.
			switch (game.CurrentMenuState) {
				case GameSystem.GameMenuState.countdown:
					SetupCountdown();
					EventManagerJavaScript.BroadcastCountDownStart();
					break;
				
				case GameSystem.GameMenuState.preRace:
					EventManagerJavaScript.BroadcastPreRace();
				break;
				
				case GameSystem.GameMenuState.postRace:
					EventManagerJavaScript.BroadcastRaceFinished();
				break;
				
				default : 
				break;
			}
		}
		
		// Each token is tested separately, so one message goes to every matching branch.
		if (message.token == PAUSE_GAME) {
			PauseRace();
		}
		
		if (message.token == UNPAUSE_GAME) {
			ResumeRace();
		}
		
		if (message.token == START_RACE) {
			StartRace();
		}
		
		if (message.token == QUIT_RACE) {
			QuitRace();
		}
		
		if (message.token == RESET_CAR) {
			ResetCar();
		}
		
		if (message.token == RESET_RACE) {
			ResetRace();
		}
		
		if (message.token == Common.RACE_ENDED) {
			RaceOver();
		}
		
		if (message.token == Common.CAR_EXPLODE) {
			ExplodeCar(message.message);
		}
		
		if (message.token == SET_GAME_MODE) {
			SetGameMode(message.message);
		}
		
		if (message.token == SET_CHALLENGE_DIFFICULTY) {
			SetChallengeDifficulty(message.message);
		}
		
		if (message.token == Common.GHOST_GENERATED) {
			// The ghost manager is found by tag on the first GHOST_GENERATED message and then
			// kept.
			if (ghostManager == null) {
				ghostManager = GameObject.FindGameObjectWithTag("ghostManager").GetComponent<GhostManager>();
			}
		}
	}
	#endregion
	
	#region Methods
	
	void PauseSimulation() {
		PauseGame.PauseGamePlay();
	}
	
	void ResumeSimulation() {
		PauseGame.ResumeGamePlay();
	}
	
	private void PauseRace() {
		PauseSimulation();
		
		game.CurrentMenuState = GameSystem.GameMenuState.pauseMenu;
		
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
	}
	
	private void ResumeRace() {
		ResumeSimulation();
		
		game.CurrentMenuState = GameSystem.GameMenuState.race;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
	}

	private void StartRace() {
		game.CurrentMenuState = GameSystem.GameMenuState.race;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		game.FreezePlayerData();
		raceControls.StartRacing();
	}
	
	/// <summary>
	/// The simulation is paused while the race data is sent and the race is reset. It is resumed
	/// before the state returns to preRace and the restart messages go out.
	/// </summary>
	private void ResetRace() {
		PauseSimulation();
		SendQuitRaceData();
		raceControls.ResetRace();
		ResumeSimulation();
		
		game.CurrentMenuState = GameSystem.GameMenuState.preRace;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		
		Message(Common.RESTART_RACE, this, this);
		Message(Common.ACTIVATE_FINISH_LINE, this, this);
	}
	private void QuitRace(){
		
		
		Message(Common.FADE_OUT, this, this);
		// ResumeSimulation ends a pause left by PauseRace before the scene starts loading
		// backward.
		ResumeSimulation();
		
		game.GetRandomTip();
		
		game.CurrentMenuState = GameSystem.GameMenuState.loadingBackward;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
	}
	
	private void SendQuitRaceData() {
		GameObject playerGameObject = GameObject.FindGameObjectWithTag("Player");
		string[] quitRaceDataArray = new string[]{string.Empty, string.Empty, playerGameObject.transform.position.x.ToString(), playerGameObject.transform.position.y.ToString(), playerGameObject.transform.position.z.ToString()};
	}
	
	private void ResetCar() {
		GameObject playerGameObject = GameObject.FindGameObjectWithTag("Player");
		string[] resetCarDataArray = new string[]{string.Empty, string.Empty, playerGameObject.transform.position.x.ToString(), playerGameObject.transform.position.y.ToString(), playerGameObject.transform.position.z.ToString()};
		
		
		// The car is returned to the position and rotation of CheckpointManager.CurrentCheckpoint.
		EventManagerJavaScript.BroadcastResetCarToCheckpoint(CheckpointManager.CurrentCheckpoint.transform.position, CheckpointManager.CurrentCheckpoint.transform.rotation);
	}
	
	private void RaceOver() {
		// Auto racing starts before the state switches to postRace.
		raceControls.StartAutoRacing();
		
		game.CurrentMenuState = GameSystem.GameMenuState.postRace;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
	}
	
	private void ExecuteRaceOver() {
		game.CurrentMenuState = GameSystem.GameMenuState.postRace;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
	}
	
	
	private void SetupCountdown() {
		Message(StandardItemPAlgorithm.RESET_COLLECTIBLES, this, this);
		
		Message(CountdownGUI.START_COUNTDOWN, this, null);
	}
	
	private void ExplodeCar(object ob) {
	}
	
	
	private void SetGameMode (object ob) {
		// The mode is always set to race, whatever the payload holds.
		game.CurrentGameMode = GameSystem.GameMode.race;
		Message(Common.GAME_MODE_SET, this, this);
	}
	
	private void SetChallengeDifficulty (object ob) {
	}
	#endregion
	
	/// <summary>
	/// A reading of 25 becomes 90 and is sent as "90". The message goes out only when the converted
	/// value differs from the last one. The test uses the unrounded float, so small changes still
	/// send a message even when the text is unchanged.
	/// </summary>
	public void OnSpeed(float val) {
		val *= convertToKMH;
		if (val != oldSpeed) {
			oldSpeed = val;
			
			Message(RaceGUI.SET_SPEED, this, oldSpeed.ToString("f0"));
		}
	}
	
	private void CheckPlacement() {
		
	}
	
	private void UpdateCurrencyData() {
		game.FreezePlayerData();
	}
	
	/// <summary>
	/// Looks up the MessageSystem on every call and dispatches the token to all its listeners, this
	/// class included.
	/// </summary>
	private void Message(string token, object sender, object message) {
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.DispatchMessage(token, sender, message);
	}
}
