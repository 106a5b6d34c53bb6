/*
 * Shows a top-down minimap in a screen corner during a race. START_RACE finds the spawned player
 * car and, in race mode only, the opponent car, then fades in the track and icons and sets
 * isRacing. While isRacing is set, Update keeps the camera over the player and the opponent icon
 * over the opponent, with both positions scaled down to map size. QUIT_RACE or RACE_ENDED fades
 * everything out and stops tracking; pause and unpause only hide and restore the visuals.
 */
using UnityEngine;
using BrakeToWinModel;

public class MinimapCamera : MonoBehaviour {

	void OnEnable()
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
			
	private void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	GameSystem game;
	
	public Transform track;
	public Transform playerIcon;
	public Transform opponentIcon;
	
	Transform playerCar;
	Transform opponentCar;
	
	bool isRacing;
	
	public float scaleDown = 0.01f;
	
	void Start () 
	{
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		// The view covers 20% of each screen side, placed 77.5% across and 67.5% up. On a 1000 by
		// 800 screen that is a 200 by 160 rect at 775, 540, which leaves 25 pixels to the right
		// edge and 100 to the top.
		camera.pixelRect = new Rect(Screen.width - (Screen.width * 0.225f), Screen.height - (Screen.height * 0.325f), Screen.width * 0.2f, Screen.height * 0.2f);
		SetVisible(track, 0);
		SetVisible(playerIcon, 0);
		SetVisible(opponentIcon, 0);
	}
	
	void HandleMessagingOnGenericMessage(Message message)
	{
		if(message.token == GameGUIController.START_RACE) StartMiniMap();
		if(message.token == GameGUIController.QUIT_RACE || message.token == Common.RACE_ENDED) QuitRace();
		
		if(message.token == GameGUIController.PAUSE_GAME) {
			SetVisible(track, 0);
			SetVisible(playerIcon, 0);
			SetVisible(opponentIcon, 0);
		}
		
		if(message.token == GameGUIController.UNPAUSE_GAME) {
			SetVisible(track, 0.5f);
			SetVisible(playerIcon, 1);
			SetVisible(opponentIcon, 0.5f);
		}
	}
	
	/// <summary>
	/// Replaces only the alpha of the material colour and keeps its RGB.
	/// </summary>
	void SetVisible(Transform target, float amount)
	{
		target.renderer.material.color = new Color(target.renderer.material.color.r, target.renderer.material.color.g, target.renderer.material.color.b, amount);
	}
	
	void StartMiniMap()
	{
		// Instantiated objects take the "(Clone)" suffix. The player car must already exist under
		// this name when START_RACE arrives.
		string playerName = CarFactory.GetCarDataModel(game.GetCurrentCar()).prefabName + "(Clone)";
		playerCar = GameObject.Find(playerName).transform;
		
		string opponentName = "";
		switch(game.CurrentGameMode) {
			case GameSystem.GameMode.race : 
				opponentName = game.CurrentRace.opponentGhostPrefab + "(Clone)";
			break;
		}
		
		// Find returns null when no object matches, as with the empty name, and then there is no
		// opponent to follow.
		GameObject opponent = GameObject.Find(opponentName);
		opponentCar = (opponent != null) ? opponent.transform : null;
		
		SetVisible(track, 0.5f);
		SetVisible(playerIcon, 1);
		SetVisible(opponentIcon, 0.5f);
		
		isRacing = true;
	}
	
	void QuitRace()
	{
		SetVisible(track, 0);
		SetVisible(playerIcon, 0);
		SetVisible(opponentIcon, 0);
		
		isRacing = false;
	}
	
	void Update () 
	{
		if(isRacing)
		{
			// With scaleDown 0.01, a car at world x 250 maps to 2.5, and the camera keeps its own
			// height. Pitching 90 degrees looks straight down, and copying the car's yaw turns the
			// map with the player.
			Vector3 cameraPosition = new Vector3((playerCar.position.x * scaleDown), this.transform.position.y, (playerCar.position.z * scaleDown));
			
			float yAngle = playerCar.eulerAngles.y;
			
			this.transform.localPosition = cameraPosition;
			this.transform.eulerAngles = new Vector3(90, yAngle, 0);
			
			if(opponentCar != null) {
				Vector3 opponentPosition = new Vector3((opponentCar.position.x * scaleDown), opponentIcon.position.y, (opponentCar.position.z * scaleDown));
				float opponentYAngle = opponentCar.eulerAngles.y;
			
				opponentIcon.localPosition = opponentPosition;
				opponentIcon.eulerAngles = new Vector3(90, opponentYAngle, 0);
			}	
		}
	}
	
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}
}
