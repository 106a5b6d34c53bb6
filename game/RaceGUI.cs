/*
 * Drives the race HUD: boost bar and button, speedometer, race and lap times, and a minimap
 * comparing the player with a ghost opponent. It listens on the MessageSystem, where menu state
 * changes show or hide the whole panel, RaceControls sends SET_BOOST values, and other tokens
 * carry speed, checkpoint and lap updates. While shown, Update moves both minimap sliders and the
 * 1st/2nd placement from LapTimeModel, the Path object's RabbitBehaviour and the GhostManager. The
 * public button handlers turn NGUI presses back into messages for RaceControls and
 * GameGUIController.
 */
using UnityEngine;
using BrakeToWinModel;
using CaltaNex;

public class RaceGUI : MonoBehaviour
{
	#region EventHandlers		
	/// <summary>
	/// Tokens handled here; RaceControls is the sender of SET_BOOST.
	/// </summary>
	public static string SHOW_RACE = "showRace";
	public static string HIDE_RACE = "hideRace";
	public static string SET_BOOST = "setBoost";
	public static string TOGGLE_BOOST = "toggleBoost";
	public static string BOOST_ENABLE = "boostEnable";
	public static string SET_SPEED = "setSpeed";
	public static string RACING_FLAG = "racingFlag";
	public static string SET_RACE_TIME = "setRaceTime";
	public static string SET_LAP_TIME = "setLapTime";
	public static string SET_CHECKPOINT = "setCheckpoint";
	#endregion
		
	#region Components		
	public UIPanel racingPanel;

	public UISprite boostBarAmountBG;	

	public UIButton brakeButton;
	public UIButton boostButton;

	public UILabel speedLabel;
	public UISprite speedometer;
	
	public UILabel raceTimeLabel;
	
	public UILabel lapTimeLabel1;
	public UILabel lapTimeLabel2;
	public UILabel lapTimeLabel3;
	
	public UILabel lapTimeLabelText1;
	public UILabel lapTimeLabelText2;
	public UILabel lapTimeLabelText3;
	
	/// <summary>
	/// currentLapColour marks the lap in progress, lapColour the other rows.
	/// </summary>
	public Color currentLapColour;
	public Color lapColour;
	#endregion	

	#region OnMiniMap GUI
	  	
	public UISlider playerSlider;
  	public UISlider opponentSlider;
	
	/// <summary>
	/// Showing 1st clears A and sets B, showing 2nd does the reverse, so each placement change
	/// animates once. Both start true, so the first check always updates the label.
	/// </summary>
	private bool checkedPlayerPlacementA = true;
	private bool checkedPlayerPlacementB = true;
	/// <summary>
	/// Cleared for 0.5 s after each placement change, letting the punch animation play before
	/// another swap.
	/// </summary>
	private bool readyToCheckPlacement = true;
	
	public UILabel placementLabel;
	public UISprite placementSprite;
	
	#endregion
	
	#region fields		
	private bool isRacing;	

	private RabbitBehaviour path;
	private LapTimeModel lapTimeModel;
	private GhostManager ghostManager;
	
	private GameSystem game;
	
	private Transform objTransform;
	private GameObject thisGameObject;
	
	/// <summary>
	/// Last bar fill set by SetBoost; ToggleBoost reads it to decide whether the button may be
	/// enabled.
	/// </summary>
	private float currentBoostValue;	
	
	/// <summary>
	/// Whether SetBoost last enabled the button; starts false, so the first positive value enables
	/// it.
	/// </summary>
	private bool oldBoostSetting;
	
	private bool isOverCheckPoint;
	#endregion	
	
	private void OnDestroy()
	{	
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;	
		// A new delegate with the same method and target matches the one added in Start.
		ms.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
		
	private void Start (){
		
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;	
		// Subscribed before HideRace deactivates the object and kept until OnDestroy, so menu
		// changes can reactivate the HUD.
		ms.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		objTransform = transform;
		thisGameObject = gameObject;
	
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		// The rest of Start still runs in this call after the object is deactivated.
		HideRace();	
		
		ResetLapTimesGUI();
			
		Invoke("TurnOffExpensiveScripts", 0.1f);
		
		lapTimeModel = ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel;	

		opponentSlider.value = 0f;   
		playerSlider.value = 0f; 
		
		// Start needs a "Path" object and a "ghostManager"-tagged object in the scene; if either
		// is missing, the chained calls throw.
		path = GameObject.Find("Path").transform.GetComponent<RabbitBehaviour>();
		if (ghostManager == null) {
			ghostManager = GameObject.FindGameObjectWithTag("ghostManager").GetComponent<GhostManager>();
		}	
	}
	
	private void Update () {
		
			if(isRacing) {			
			// Each finished lap adds one, the path percentage adds the fraction of the current
			// lap, and 0.334 scales three laps to about 1. On lap 2 at half way: (2 - 1 + 0.5) *
			// 0.334 = 0.501.
			playerSlider.value = (lapTimeModel.GetLapNumber() - 1 + path.GetPathProcentage()) * 0.334f;	
			opponentSlider.value = ghostManager.GetActiveProcentageOnPath();
			float place1 =  playerSlider.value;
			float place2 = opponentSlider.value;
			SetRaceTime();
						
			if(readyToCheckPlacement) {
				
				// A tie counts as 1st.
				if(place1 >= place2) {
					if(checkedPlayerPlacementA) {
											
						checkedPlayerPlacementA = false;
						checkedPlayerPlacementB = true;
						placementLabel.text = "1st";
						placementSprite.spriteName = "position-bg-first";		
						iTween.PunchScale(placementSprite.gameObject, iTween.Hash("x", 2.5f, "y" , 2.5f, "time", 0.5f));
						readyToCheckPlacement = false;
						Invoke("CheckPlacement", 0.5f);
						
					}			
				} else {
					
					if(checkedPlayerPlacementB) {
						
						checkedPlayerPlacementB = false;
						checkedPlayerPlacementA = true;
						placementLabel.text = "2nd";
						placementSprite.spriteName = "position-bg-second";	
						iTween.PunchScale(placementSprite.gameObject, iTween.Hash("x", 2.5f, "y" , 2.5f, "time", 0.5f));
						readyToCheckPlacement = false;
						Invoke("CheckPlacement", 0.5f);
						
					}
				}
			}	
		}
			
	}

	private void CheckPlacement()
	{
		readyToCheckPlacement = true;
	}
	
	private void TurnOffExpensiveScripts()
	{		
		GUIUtils.TurnOffExpensiveScripts(transform);
	}
	
	private void HandleMessagingOnGenericMessage (Message message)
	{				
		if(message.token == Common.MENU_STATE_CHANGE)
		{	
			// Start subscribes before it assigns game, so the field is filled here if it is still
			// unset.
			if(game == null) {
				game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;	
			}
			
			GameSystem.GameMenuState state = game.CurrentMenuState;
			
			switch(state) {
				case GameSystem.GameMenuState.race:
					ShowRace();
					break;
				default:
					HideRace();
					break;
			}			
		}
		
		if(message.token == Common.RESTART_RACE) 
		{
			ResetLapTimesGUI();
		}
		
		if(message.token == TOGGLE_BOOST)
		{		
			ToggleBoost(message.message);
		}
		
		if(message.token == SET_BOOST) 
		{
			SetBoost(message.message);	
		}
		
		
		if(message.token == SET_SPEED) 
		{
			SetSpeed(message.message);	
		}		
			
		if(message.token == Common.TIMES_UPDATED)
		{
			LapComplete();
		}
		
		if(message.token == SET_RACE_TIME) 
		{
			SetRaceTime();
		}
		
		if( message.token == BOOST_ENABLE) 
		{
			BoostEnable(message.message);
		}
		
		if( message.token == SET_CHECKPOINT) 
		{
			SetCheckpoint(message.message);
		}
		
		// Pausing always disables the boost button. Unpausing re-enables it only if boost is above
		// 0, via ToggleBoost.
		if(message.token == GameGUIController.PAUSE_GAME) 
		{	
			BoostEnable(false);
		}
		
		if(message.token == GameGUIController.UNPAUSE_GAME) 
		{	
			ToggleBoost(true);		
		}
	}
	
	private void SetCheckpoint(object ob)
	{	
		// The payload must be a boxed bool.
		isOverCheckPoint = (bool) ob;
	}
	
	private void ShowRace ()
	{		
		if(!thisGameObject.activeSelf) {
			thisGameObject.SetActive(true);
		}
		// Fades from the current alpha (HideRace leaves it at 0) to 1 over 0.75 s, with iTween
		// calling UpdatePanelAlpha for each value.
		iTween.ValueTo(gameObject, iTween.Hash("from", racingPanel.alpha, "to", 1f, "time", 0.75f, "onupdate", "UpdatePanelAlpha"));			
		isRacing = true;		
		lapTimeLabel1.alpha = 1;
		lapTimeLabel2.alpha = 1;
		lapTimeLabel3.alpha = 1;
		
		lapTimeLabelText1.alpha = 1;
		lapTimeLabelText2.alpha = 1;
		lapTimeLabelText3.alpha = 1;	
	}
	
	private void UpdatePanelAlpha(float newAlpha)
	{
		racingPanel.alpha = newAlpha;
	}
	
	/// <summary>
	/// Hides instantly, without a fade.
	/// </summary>
	private void HideRace (){
	
		isRacing = false;	
		racingPanel.alpha = 0;
		thisGameObject.SetActive(false);
	}
	
	/// <summary>
	/// Puts placeholders in all three lap rows and highlights the first row as current.
	/// </summary>
	private void ResetLapTimesGUI()
	{		
		lapTimeLabel1.alignment = NGUIText.Alignment.Center;		
		lapTimeLabel2.alignment = NGUIText.Alignment.Center;
		lapTimeLabel3.alignment = NGUIText.Alignment.Center;
		lapTimeLabel1.text = "--:--:--";
		lapTimeLabel2.text = "--:--:--";
		lapTimeLabel3.text = "--:--:--";
		
		lapTimeLabel1.color = currentLapColour;
		lapTimeLabel2.color = lapColour;
		lapTimeLabel3.color = lapColour;
		
		lapTimeLabelText1.color = currentLapColour;
		lapTimeLabelText2.color = lapColour;
		lapTimeLabelText3.color = lapColour;	
	}
	
	private void ToggleBoost(object ob)
	{
		bool isDown = (bool) ob;		
		if(isDown) {
			// Only a boost value above 0 enables the button, as in SetBoost.
			if(currentBoostValue > 0) {
				BoostEnable(true);
			} else {
				BoostEnable(false);
			}			
		} 
	}
	
	/// <summary>
	/// The collider decides whether the button takes input; a disabled button also gets its
	/// released sprite so it does not look held.
	/// </summary>
	private void BoostEnable(object ob)
	{	
		
		bool enable = (bool) ob;	
		boostButton.collider.enabled = enable;	
		if(!enable) {	
			boostButton.transform.GetComponent<UISprite>().spriteName = "boost-button-UP";
		}
	}
	
	private void SetBoost(object boostValue)
	{		
		float boostCheck = (float) boostValue;	
	
		// The payload is 1 - skidAmount * skidMult, so the fill is skidAmount * skidMult * 0.825.
		// A reserve of 30 with skidMult 0.008 sends 0.76 and fills 0.198; a reserve of 100 fills
		// 0.66.
		currentBoostValue = (1 - boostCheck) * .825f;
		boostBarAmountBG.fillAmount = currentBoostValue;	
		
		// The button is switched only when the fill crosses 0, not on every update.
		if(currentBoostValue <= 0) {
			if(oldBoostSetting) {
				oldBoostSetting = false;
				BoostEnable(false);
			}	
		} else {
			if(!oldBoostSetting) {
				oldBoostSetting = true;
				BoostEnable(true);
			}
		}
	}
	
		
	private void SetSpeed(object ob)
	{
		// Any payload whose text form is a number is accepted; a negative speed is shown as its
		// magnitude.
		float carSpeed = float.Parse(ob.ToString());
		if(carSpeed < 0) {
			carSpeed = Mathf.Abs(carSpeed);
		}
		speedLabel.text = carSpeed.ToString("F0");
		// The dial is full at 100: a speed of 85 fills 0.85.
		speedometer.fillAmount = (carSpeed * .01f);
		
	}
	
	/// <summary>
	/// Acts only in race mode; laps 2 and 3 fill in the previous lap's time, and every lap number
	/// reported is announced.
	/// </summary>
	private void LapComplete()
	{			
		GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		if(game.CurrentGameMode == GameSystem.GameMode.race)
		{
			if(lapTimeModel.GetLapNumber() == 2)
			{
				SetLapTime();
			}
		
			else if(lapTimeModel.GetLapNumber() == 3)
			{
				SetLapTime();
			}
		
			Message(AnnouncementGUI.SHOW_ANNOUNCEMENT,this,lapTimeModel.GetLapNumber());
		}		
	}
	
	private void SetRaceTime()
	{
		// Total elapsed time from LapTimeModel; Update also calls this every racing frame.
		raceTimeLabel.text = "RACE: " + SecondsToMinutesConverter.GetTimeStampFromSeconds(lapTimeModel.GetLapTime());
	}
	
	/// <summary>
	/// The lap number picks the highlighted row; from lap 2 on, the finished lap's row gets its
	/// time, left aligned in place of the centred placeholder.
	/// </summary>
	private void SetLapTime()
	{	

        int lap = lapTimeModel.GetLapNumber();
		
		// First Lap
        if (lap == 1)
        {
            lapTimeLabel1.alignment = NGUIText.Alignment.Left;        
	        lapTimeLabel1.color = currentLapColour;
			lapTimeLabel2.color = lapColour;
			lapTimeLabel3.color = lapColour;
			
			lapTimeLabelText1.color = currentLapColour;
			lapTimeLabelText2.color = lapColour;
			lapTimeLabelText3.color = lapColour;
        }
		
		// Second Lap
		if (lap == 2)
        {					
			lapTimeLabel1.color = lapColour;
			lapTimeLabel2.color = currentLapColour;
			lapTimeLabel3.color = lapColour;	

			lapTimeLabelText1.color = lapColour;
			lapTimeLabelText2.color = currentLapColour;
			lapTimeLabelText3.color = lapColour;
	
			lapTimeLabel1.alignment = NGUIText.Alignment.Left;	
	        lapTimeLabel1.text = SecondsToMinutesConverter.GetTimeStampFromSeconds(lapTimeModel.GetLap1());
        }		
		
		// Third Lap
		if (lap == 3)
        {					
			lapTimeLabel1.color = lapColour;
			lapTimeLabel2.color = lapColour;
			lapTimeLabel3.color = currentLapColour;		
			
			lapTimeLabelText1.color = lapColour;
			lapTimeLabelText2.color = lapColour;
			lapTimeLabelText3.color = currentLapColour;		
			
			lapTimeLabel2.alignment = NGUIText.Alignment.Left;			
            lapTimeLabel2.text = SecondsToMinutesConverter.GetTimeStampFromSeconds(lapTimeModel.GetLap2());
        }		
	}
			
	/// <summary>
	/// Functions from NGUI components
	/// </summary>
	 
	public void OpenOptionsWindow(GameObject go)
	{
		// When PAUSE_GAME reaches the handler above, it disables the boost button.
		Message(GameGUIController.PAUSE_GAME, this, this);
	}
	 
	public void ResetCarToCheckpoint(GameObject go) 
	{			
		
		SoundManager sound = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;	
		// Plays the pressed button's own AudioSource once at the default sound effects volume,
		// then asks for the car reset.
		go.audio.volume = sound.DefaultSoundFX;
		go.audio.loop = false;
		go.audio.Play();
		
		Message(GameGUIController.RESET_CAR,this, this);
	}
	
	public void ToggleBoostButtonUp() 
	{			
		// These four button handlers feed RaceControls, which sets boostDown or broadcasts the
		// brake.
		Message(RaceControls.BOOST_UP,this,this);
	}
	
	public void ToggleBoostButtonDown() 
	{		
		Message(RaceControls.BOOST_DOWN,this,this);
	}
	
	public void ToggleBrakeButtonUp() 
	{
		Message(RaceControls.BRAKE_UP,this,this);
	}
	
	public void ToggleBrakeButtonDown() 
	{
		Message(RaceControls.BRAKE_DOWN,this,this);
	}

	private void Message(string token, object sender, object message)
	{	
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);		
	}
}
