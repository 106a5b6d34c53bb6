/*
 * MonoBehaviour that keeps one ghost object in the scene for the current race. On GAME_MODE_SET it
 * builds a prefab path from the race's opponentGhostPrefab. If that path differs from the last
 * one, it destroys the old ghost and instantiates the new prefab at this object's position and
 * rotation. Otherwise it asks the existing ghost's GhostMovement to refresh its file. It
 * subscribes in OnEnable and unsubscribes in OnDisable.
 */
#region Using
using System.Runtime.Serialization.Formatters.Binary;
using CaltaNex;
using UnityEngine;
using BrakeToWinModel;

#endregion

public class GhostManager : MonoBehaviour
{
	private GameObject activeGhost;
	private string oldGhostName;
	private GhostMovement ghostMovementScript;
	private GameSystem game;

	// Use this for initialization
	private void OnEnable ()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += new MessageSystem.MessageHandler (HandleMessagingOnGenericMessage);

		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

	}	
	
	void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= new MessageSystem.MessageHandler (HandleMessagingOnGenericMessage);
	}
	
	void HandleMessagingOnGenericMessage (Message message)
	{

		if(message.token == Common.GAME_MODE_SET){
			// Collectible mode gets no ghost, and any existing ghost is left as it is.
			if(game.CurrentGameMode == GameSystem.GameMode.collectible) return;

			string ghostName = string.Empty;

			switch (game.CurrentGameMode) {
				case GameSystem.GameMode.race:
				ghostName = "GhostPrefabs/" + game.CurrentRace.opponentGhostPrefab;
				break;
				
			}
			if(oldGhostName != ghostName){
				if(activeGhost != null){
					ghostMovementScript = null;
					Destroy (activeGhost);
					activeGhost = null;
				}
				GameObject inputPrefab = Resources.Load(ghostName) as GameObject;
				activeGhost = Instantiate(inputPrefab, transform.position, transform.rotation) as GameObject;
				ghostMovementScript = activeGhost.GetComponent<GhostMovement>();
				oldGhostName = ghostName;
			} else {
				ghostMovementScript.UpdateTheGhostFile();
			}
		}
	}

	/// <summary>
	/// Delegates to the current ghost's GhostMovement, so a ghost must have been created by an
	/// earlier GAME_MODE_SET.
	/// </summary>
	public float GetActiveProcentageOnPath(){
		return ghostMovementScript.GetActiveProcentageOnPath();
	}
}
