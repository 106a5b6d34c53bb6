/*
 * A collectible that reacts to player contact. It dispatches an item-collected message carrying
 * its type, plays the collect sound and deactivates itself. Show and hide messages toggle it, and
 * because it subscribes in Awake and unsubscribes in OnDestroy, a hidden pickup still hears the
 * show message. The coin animation on its first child starts after a random 0.1 to 1 second delay,
 * so pickups do not move in step.
 */
using UnityEngine;
using BrakeToWinModel;

public class Pickup : MonoBehaviour
{
	public static string SHOW_COLLECTIBLE = "showCollectible";
	public static string HIDE_COLLECTIBLE = "hideCollectible";
	public CollectibleType collectibleType;
	
	private void Awake()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		
		// Listen to messages from the message system.
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	private void OnDestroy()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;

		// Stop listening to messages from the message system.
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	private void Start()
	{
		Invoke("StartAnimating", Random.Range(0.1f, 1.0f));
	}

	private void StartAnimating()
	{
		// Pickups with no child skip the animation.
		if(this.transform.childCount > 0)
		 	transform.GetChild(0).animation.Play("CoinMovement");
	}
	
	private void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == SHOW_COLLECTIBLE)
		{
			ShowCollectible();
		}
		if(message.token == HIDE_COLLECTIBLE)
		{
		 	HideCollectible();
		}
	}
	
	private void ShowCollectible()
	{
		gameObject.SetActive (true);
	}
	
	private void HideCollectible()
	{
		gameObject.SetActive (false);
	}
	
	public void EnableGameObject()
	{
		gameObject.SetActive (true);
	}
	
	public void DisableGameObject()
	{
		gameObject.SetActive (false);
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{	
			// The enum value is sent boxed; CollectibleManager casts it through int back to
			// CollectibleType.
			Message (StandardItemPAlgorithm.ITEM_COLLECTED, this, collectibleType);
			SoundManager soundManager = ModelLocator.GetModelInstance <SoundManager>() as SoundManager;
			soundManager.PlaySoundOnce("collect_sound");
			
			// Lets just hide it now?
			// The checks for the item spawning/respawning stuff will activate
			// and deactivate this object.
			HideCollectible();
		}
	}
	
	private void Message(string token, object sender, object message)
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		
		// Send any -gameplay- related messages.
		messageSystem.DispatchMessage(token, sender, message);
	}
}
