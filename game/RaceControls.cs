/*
 * Turns brake and boost input into car events and manages the boost reserve held in skidAmount.
 * Brake and boost tokens arrive as MessageSystem messages sent by RaceGUI's buttons, while
 * EventManagerJavaScript events deliver skidding and the car's boost stats. Skidding fills
 * skidAmount toward boostMaxCapacity, holding boost drains it each frame through Update, and each
 * change is sent to RaceGUI as SET_BOOST. SetupRace has to run before ResetRace, because ResetRace
 * restores the stats SetupRace saved.
 */
using UnityEngine;
using BrakeToWinModel;

public class RaceControls : MonoBehaviour
{
	#region EventHandlers	
	/// <summary>
	/// Tokens answered in HandleMessagingOnGenericMessage; RaceGUI sends the brake and boost ones
	/// from its buttons.
	/// </summary>
	public static string BRAKE_UP = "brakeUp";
	
	public static string BRAKE_DOWN = "brakeDown";

	public static string BOOST_UP = "boostUp";
	
	public static string BOOST_DOWN = "boostDown"; 	
	
	public static string SKIDDING = "skidding";
	#endregion	

	#region Fields
	/// <summary>
	/// True while the boost button is held; Update drains the reserve each frame while it is set
	/// and clears it whenever not racing.
	/// </summary>
	[HideInInspector] public bool boostDown;
	
	/// <summary>
	/// The Original fields keep the values captured by SetupRace so ResetRace can put them back
	/// after race-time changes.
	/// </summary>
	private float boostEfficiencyOriginal;
	public float boostEfficiencyExtra = 0;
	public float boostEfficiency = 40;
	
	private float boostMaxCapacityOriginal;
	public float boostMaxCapacityExtra = 0;
	public float boostMaxCapacity = 100;
		
	private float boostRefillSpeedOriginal;
	public float boostRefillSpeedExtra = 0;
	private float boostRefillSpeed = 5;
	
	private GameSystem game;
	
	
	private bool isRacing;
	
	/// <summary>
	/// Boost reserve. The GUI receives 1 - skidAmount * skidMult; with skidMult 0.008 a reserve of
	/// 100 sends 0.2 and a reserve of 0 sends 1.
	/// </summary>
	public float skidAmount;
	public float skidAmountExtra = 0;	
	
	/// <summary>
	/// Update flips these two when skidAmount drops below 1 or climbs back to 1 or more, so each
	/// branch runs once per crossing.
	/// </summary>
	private bool skidCheckA = true;
	private bool skidCheckB = true;
	
	/// <summary>
	/// Starts true so the first racing frame without boost held still broadcasts boost off once.
	/// </summary>
	private bool alreadyCheckedBoost = true;
	
	public float skidMult = 0.008f;
	#endregion
	
	private void OnEnable()
	{
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;	
		// OnDisable removes a new delegate with the same method and target, which C# delegate
		// removal matches, so enable/disable cycles do not stack handlers.
		ms.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);

		EventManagerJavaScript.onSkidding += OnSkid;
		EventManagerJavaScript.onBoostEfficiency += OnBoostEfficiencyCar;
		EventManagerJavaScript.onBoostRefill += OnBoostRefillCar;
		EventManagerJavaScript.onBoostCapacity += OnBoostCapacityCar;	
	}
		
	private void OnDisable()
	{
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);

		EventManagerJavaScript.onSkidding -= OnSkid;
		EventManagerJavaScript.onBoostEfficiency -= OnBoostEfficiencyCar;
		EventManagerJavaScript.onBoostRefill -= OnBoostRefillCar;
		EventManagerJavaScript.onBoostCapacity -= OnBoostCapacityCar;	
	}
		
	private void Start()
	{		
		
	}
	
	private void HandleMessagingOnGenericMessage (Message message)
	{	
		if(message.token == BRAKE_UP) 
		{	
			BrakeUp();			
		}	
		
		if(message.token == BRAKE_DOWN) 
		{	
			BrakeDown();			
		}
		
		if(message.token == BOOST_UP) 
		{	
			BoostUp();			
		}	
		
		if(message.token == BOOST_DOWN) 
		{	
			BoostDown();			
		}	
		
		// The SKIDDING message does the same as the onSkidding event: one frame's worth of refill.
		if(message.token == SKIDDING) 
		{	
			OnSkid();			
		}	
	}

	
	public void StartRacing()
	{
		isRacing = true;
		
		EventManagerJavaScript.BroadcastAirDrag(4f);
		EventManagerJavaScript.BroadcastBrake(false);
		EventManagerJavaScript.BroadcastSoundFX(true);
		EventManagerJavaScript.BroadcastKillCarVelocity(false);
				
		// Each race starts with a reserve of 30: the GUI gets 1 - 30 * 0.008 = 0.76, which RaceGUI
		// turns into a bar fill of 0.24 * 0.825 = 0.198.
		skidAmount = 30;
		
		Message(RaceGUI.SET_BOOST, this, 1 - (skidAmount * skidMult));

	}
	
	/// <summary>
	/// Auto racing runs the same steps as StopRacing: boost released, car velocity killed and brake
	/// on.
	/// </summary>
	public void StartAutoRacing() 
	{	
		StopRacing();		
	}
	
	public void StopRacing()
	{	
		// Releases any held boost so a later StartRacing does not begin with boost active.
		BoostUp();
		
		isRacing = false;
		
		EventManagerJavaScript.BroadcastBoost(false);
		EventManagerJavaScript.BroadcastKillCarVelocity(true);
		EventManagerJavaScript.BroadcastBrake(true);
		
		EventManagerJavaScript.BroadcastSoundFX(false);
			
	}
			
	public void SetupRace() 
	{
		StopRacing();
		// Captured after StopRacing from whatever the car events last set, so the car's stats
		// become the baseline ResetRace returns to.
		boostEfficiencyOriginal = boostEfficiency;		
		boostRefillSpeedOriginal = boostRefillSpeed;		
		boostMaxCapacityOriginal = boostMaxCapacity;	
		
		// Each limit is the entry count of one of the current car's upgrade lists and each setting
		// is its current level; the car data is looked up again on every line.
		EventManagerJavaScript.BroadcastTopSpeedLimit(CarFactory.GetCarDataModel(game.GetCurrentCar()).topSpeedList.Count);
		EventManagerJavaScript.BroadcastBrakesLimit(CarFactory.GetCarDataModel(game.GetCurrentCar()).brakeList.Count);
		EventManagerJavaScript.BroadcastAccelerationLimit(CarFactory.GetCarDataModel(game.GetCurrentCar()).accelerationList.Count);
		EventManagerJavaScript.BroadcastGripLimit(CarFactory.GetCarDataModel(game.GetCurrentCar()).gripList.Count);
		EventManagerJavaScript.BroadcastBoostLimit(CarFactory.GetCarDataModel(game.GetCurrentCar()).boostList.Count);
		
		
		EventManagerJavaScript.BroadcastAccelerationSettings(CarFactory.GetCarDataModel(game.GetCurrentCar()).accelerationLevel);
		EventManagerJavaScript.BroadcastTopSpeedSettings(CarFactory.GetCarDataModel(game.GetCurrentCar()).topSpeedLevel);
		EventManagerJavaScript.BroadcastGripSettings(CarFactory.GetCarDataModel(game.GetCurrentCar()).gripLevel);
		EventManagerJavaScript.BroadcastBrakeSettings(CarFactory.GetCarDataModel(game.GetCurrentCar()).brakeLevel);
		EventManagerJavaScript.BroadcastBoostSettings(CarFactory.GetCarDataModel(game.GetCurrentCar()).boostLevel);
			
	}
	
	public void ResetRace() 
	{	
		
		StopRacing();
		BrakeDown();
		
		// Extras are zeroed and the stats restored to the SetupRace baseline.
		boostRefillSpeedExtra = 0;
		boostRefillSpeed = boostRefillSpeedOriginal;
		
		boostMaxCapacityExtra = 0;
		boostMaxCapacity = boostMaxCapacityOriginal;
	
		boostEfficiencyExtra = 0;
		boostEfficiency = boostEfficiencyOriginal;
		
		skidAmountExtra = 0;
		// Unlike StartRacing the reserve is emptied: the GUI gets 1 - 0 = 1, so the bar fill is 0
		// and RaceGUI disables the boost button.
		skidAmount = 0;
		
		Message(RaceGUI.SET_BOOST, this, 1 - (skidAmount * skidMult));
		// The car is placed at the checkpoint spawn pose and then sent the reset-to-start event.
		EventManagerJavaScript.BroadcastResetCarToCheckpoint(CheckpointManager.spawnLocation, CheckpointManager.spawnRotation);
		EventManagerJavaScript.BroadcastResetCarToStart();
	}
	
	
	private void BrakeUp() 
	{	
		EventManagerJavaScript.BroadcastBrake(false);
	}
	
	
	private void BrakeDown() 
	{
		EventManagerJavaScript.BroadcastBrake(true);
	}
	
	
	private void OnBoostEfficiency(float val) 
	{	
		boostEfficiencyExtra = val;
		boostEfficiency -= boostEfficiencyExtra;		
	}
	
	/// <summary>
	/// Car stat events overwrite the value outright; SetupRace later snapshots it as the original.
	/// </summary>
	private void OnBoostEfficiencyCar(float val)
	{
		boostEfficiency = val;
	}
	
	private void BoostUp() 
	{		
		boostDown = false;
			
	}
	
	private void BoostDown() 
	{	
		boostDown = true;
			
	}
	
	/// <summary>
	/// Runs every frame while boost is held, lowering the reserve by boostEfficiency per second (40
	/// at 60 fps is about 0.67 per frame). At 0 or below it switches boost off even if the button
	/// is still held; the last frame can leave the reserve slightly below 0.
	/// </summary>
	public void Boosting() 
	{
		if(skidAmount > 0) {
				
			skidAmount -= Time.deltaTime * boostEfficiency;		
			Message(RaceGUI.SET_BOOST, this, 1 - (skidAmount * skidMult));
			EventManagerJavaScript.BroadcastBoost(true);
			
		} else {
			
			EventManagerJavaScript.BroadcastBoost(false);
	
		}
	}
	
	/// <summary>
	/// Adds a one-off amount to the reserve with no check against boostMaxCapacity.
	/// </summary>
	private void OnStartBoost(float val)
	{
		skidAmountExtra = val;
		skidAmount += skidAmountExtra;
	}
	
	/// <summary>
	/// Additions add up across calls until ResetRace restores the original rate.
	/// </summary>
	private void OnBoostRefill(float val) 
	{		
		boostRefillSpeedExtra = val;
		boostRefillSpeed += boostRefillSpeedExtra;
	}
	
	private void OnBoostRefillCar(float val)
	{
		print("BOOST REFILL CAR");
	}
	
	private void OnBoostLength(float val) 
	{	
		boostMaxCapacityExtra = val;
		boostMaxCapacity += boostMaxCapacityExtra;			
	}
	
	private void OnBoostCapacityCar(float val)
	{
		boostMaxCapacity = val;
	}
	
	/// <summary>
	/// Adds boostRefillSpeed per second (5 at 60 fps is about 0.083 per frame). The cap is checked
	/// before adding, so the reserve can pass boostMaxCapacity by up to one frame's refill.
	/// </summary>
	public void OnSkid()
	{		
		if(skidAmount < boostMaxCapacity) {
						
			skidAmount += Time.deltaTime * boostRefillSpeed;
			Message(RaceGUI.SET_BOOST, this, 1 - (skidAmount * skidMult));
		} 
	}
	
	private void Update()
	{
		if(isRacing) {
			
			if(skidAmount < 1) {
					
				if(skidCheckA) {
						
					skidCheckA = false;
			
					skidCheckB = true;
				}
				
			} else {
					
				if(skidCheckB) {
						
					skidCheckB = false;
			
					skidCheckA = true;
				}
			}
		
			// While held, boost drains each frame; after release the boost-off broadcast goes out
			// once rather than every frame.
			if(boostDown) {
				
				Boosting();
				alreadyCheckedBoost = true;
				
			} else {
				
				if(alreadyCheckedBoost) {
					EventManagerJavaScript.BroadcastBoost(false);
					alreadyCheckedBoost = false;
				}
			}
		
		} else {
			// Outside a race a held boost is dropped so it cannot carry into the next race.
			boostDown = false;
		}
	}
		
	/// <summary>
	/// The MessageSystem is looked up again on every send.
	/// </summary>
	private void Message(string token, object sender, object message)
	{	
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);		
	}
}
