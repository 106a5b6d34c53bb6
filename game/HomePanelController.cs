/*
 * Runs the home menu panel. It listens on the shared message bus and slides the right-side panel
 * in or out as the game's menu state changes. Its public methods are called by buttons: each sets
 * a new menu state on GameSystem and then broadcasts MENU_STATE_CHANGE. The subscription is made
 * in Awake and removed only in OnDestroy, so the handler keeps running while the object is
 * inactive.
 */
using UnityEngine;
using System;
using BrakeToWinModel;
using Common = BrakeToWinModel.Common;

public class HomePanelController : MonoBehaviour {
	public GameObject modeGUIPrefab;
	
	public int modeIndex = 0;
	public int selectedMode;

	private GameObject panel;
	private Transform panelTransform;
	private GameSystem game;
	private UICamera uiCamera;
	private GameObject gameCenterButton;
	private GameObject garageButton;
	private GameObject trophy;
	
	private GameObject panelBackground;
	
	public static string SHOW_SPLASH = "showSplash";
	public static string HIDE_SPLASH = "hideSplash";
	public static string SET_NEXT_CUP = "setNextCup";
	public static string SET_NEXT_RACE = "set next race";
	public static string GET_CURRENT_CAR = "getCurrentCar";

	void Awake(){
		panelTransform = base.transform;
		panel = panelTransform.gameObject;
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage += HandleMessagingOnGenericMessage;
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		// The scene needs an object tagged UICamera, and the child paths below must exist, or
		// Awake throws.
		uiCamera = GameObject.FindWithTag("UICamera").GetComponent<UICamera>();
		gameCenterButton = panelTransform.Find("Right Side Panel Anchor/Right Side Panel/Game Center Button").gameObject;
		panelBackground = panelTransform.Find("Right Side Panel Anchor/Right Side Panel/bg sprite - body").gameObject;
		garageButton = panelTransform.Find("Change Car Button").gameObject;
		// GameObject.Find skips inactive objects, so SM_Trophy must be active when Awake runs.
		// After that, the cached reference lets the trophy be shown or hidden.
		trophy = GameObject.Find("SM_Trophy").gameObject;
	}

	private void Start()
	{
		if (!Debug.isDebugBuild)
		{
			transform.FindChild("Developer Console").gameObject.SetActive(false);
		}
	}
	
	void OnDestroy() {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	private void HandleMessagingOnGenericMessage( Message message ) {
	    // Messages with a null payload are dropped before any token is checked.
	    if (message.message == null) return;
		
		if(message.token == Common.CREATE_PROFILE){
			HidePanel();
		}
		// Listeners read game.CurrentMenuState rather than the payload. Any state other than
		// mainMenu hides the panel.
		if(message.token == Common.MENU_STATE_CHANGE){
			switch(game.CurrentMenuState){
				case GameSystem.GameMenuState.mainMenu:
					// When the menu returns from loadingBackward, the panel is placed directly
					// instead of sliding in.
					if(game.OldMenuState == GameSystem.GameMenuState.loadingBackward){
						ShowPanelWithoutAnimations();
					}else{
						ShowPanel();
					}
				break;
				default:
					HidePanel();
				break;
			}
		}
	}
	
	/// <summary>
	/// Asks other listeners for the car and the next cup. It then tweens the right panel's x from
	/// 400 to 0 over 0.2 s through OnAnimateRightPanel, with SetAlpha(1) called when the tween
	/// starts.
	/// </summary>
	void ShowPanel(){
		Message(MenuGUIController.GET_CAR, this, this);
		Message(MenuGUIController.GET_NEXT_CUP, this, this);

		// show panel
		
		iTween.ValueTo(base.gameObject, iTween.Hash(
			"from", 400f,
			"to", 0f,
			"onupdatetarget", base.gameObject,
			"onupdate", "OnAnimateRightPanel",
			"onstart", "SetAlpha",
			"onstarttarget", base.gameObject,
			"onstartparams", 1f,
			"easetype", iTween.EaseType.linear,
			"time", 0.2f
		));

		garageButton.GetComponent<UIButton>().isEnabled = true;
		TweenAlpha.Begin(garageButton.gameObject, 0.2f, 1f);
		// The Game Center button is kept only on the iPhone player and is never reactivated by
		// this class.
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			gameCenterButton.SetActive(false);
		}
		// The trophy is shown only once the career is finished.
		if (game.HasFinishedCareer())
		{
			trophy.SetActive(true);
		}
		else
		{
			trophy.SetActive(false);
		}

		// Touch on the UI camera is blocked for 0.4 s, which is twice the slide time, so taps made
		// while the panel is moving are ignored.
		DisableInput();
		Invoke("EnableInput", 0.4f);
		
	}

	// for loading backward
	void ShowPanelWithoutAnimations() {

		// Works like ShowPanel but with no slide: x is set to 0 and alpha to 1 at once. The trophy
		// is always hidden here, whatever the career state.
		Message(MenuGUIController.GET_CAR, this, this);
		Message(MenuGUIController.GET_NEXT_CUP, this, this);

		// show panel without animations
		OnAnimateRightPanel(0f);
		GetComponent<UIPanel>().alpha = 1f;

		garageButton.GetComponent<UIButton>().isEnabled = true;
		TweenAlpha.Begin(garageButton.gameObject, 0.2f, 1f);
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			gameCenterButton.SetActive(false);
		}
		trophy.SetActive(false);

		DisableInput();
		Invoke("EnableInput", 0.4f);
	}
	
	/// <summary>
	/// Slides the panel from x 0 back to 400. Alpha drops to 0 only when the tween completes, so
	/// the panel stays visible while it moves out.
	/// </summary>
	void HidePanel(){
		// hide panel
		iTween.ValueTo(base.gameObject, iTween.Hash(
			"from", 0f,
			"to", 400f,
			"onupdatetarget", base.gameObject,
			"onupdate", "OnAnimateRightPanel",
			"oncomplete", "SetAlpha",
			"oncompletetarget", base.gameObject,
			"oncompleteparams", 0f,
			"easetype", iTween.EaseType.linear,
			"time", 0.2f
		));

		var garageButtonSprite = transform.FindChild("Change Car Button").GetComponent<UISprite>();

		garageButtonSprite.GetComponent<UIButton>().isEnabled = false;
		TweenAlpha.Begin(garageButtonSprite.gameObject, 0.2f, 0f);
	}
	
	private void DisableInput() {
		ToggleInput(false);
	}
	
	private void EnableInput() {
		ToggleInput(true);
	}
	
	private void ToggleInput(bool enabled) {
		// This switches touch for everything drawn by this UI camera, not only for this panel.
		uiCamera.useTouch = enabled;
	}
	
	private void SetAlpha(float alpha) {
		panel.GetComponent<UIPanel>().alpha = alpha;
	}

	/// <summary>
	/// Called on each tween update and changes only local x. For example, a value of 200 puts the
	/// panel halfway between shown (0) and hidden (400).
	/// </summary>
	private void OnAnimateRightPanel(float _val) {
		Transform rightSideContainer = base.transform.FindChild("Right Side Panel Anchor/Right Side Panel");
		Vector3 pos = rightSideContainer.localPosition;
		pos.x = _val;
		rightSideContainer.localPosition = pos;
	}
	
	//Open car-select panel
	public void OpenCarSelect(){
		// The state is set before the dispatch because listeners, this class's own handler
		// included, read it from GameSystem.
		game.CurrentMenuState = GameSystem.GameMenuState.garage;
		Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.garage);
	}

	//Open tutorial panel
	public void OpenTutorial(){
		game.CurrentMenuState = GameSystem.GameMenuState.tutorial;
		Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.tutorial);
	}

	//Open level-select panel
	public void OpenRacesScreen(){
		game.CurrentMenuState = GameSystem.GameMenuState.raceSelect;
		Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.raceSelect);
	}

	public void OpenSettings(){
		game.CurrentMenuState = GameSystem.GameMenuState.settings;
		Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.settings);
	}

	public void OpenGameCenter()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer) return;
		GameCenterAPI.Instance.ShowLeaderboardUI();
	}
	
	public void RaceNow(){
		// set the hint..
		game.GetRandomTip();
		// The random tip is chosen on GameSystem before SET_HINT is sent.
		Message(LoadingController.SET_HINT, this, this);
		HidePanel();
		Message(MenuGUIController.RACE_NOW, this, this);
		game.CurrentMenuState = GameSystem.GameMenuState.loadingForward;
		// This broadcast also reaches this class's handler, where loadingForward takes the default
		// case and hides the panel.
		Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.loadingForward);
	}

	public void WinGame() {
		game.GotoEndGameState();
	}
	
	public void AddCash() {
		Message(MenuGUIController.ADD_CASH, this, this);
	}

	public void AddXP()
	{
		Message(MenuGUIController.ADD_XP, this, this);
	}

	public void ResetAll() {
		Message(MenuGUIController.RESET_ALL, this, this);
	}

	public void UnlockAllRaces()
	{
		// Fetches GameSystem again into a local that hides the cached field.
		GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		game.UnlockAllRaces();
	}
	
	/// <summary>
	/// Looks up the MessageSystem on every call and passes the token, sender and payload on to it
	/// unchanged.
	/// </summary>
	private void Message( string token, object sender, object message ) {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.DispatchMessage(token, sender, message);
	}	
}
