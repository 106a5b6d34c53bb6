using UnityEngine;
using BrakeToWinModel;
using System.Collections.Generic;

public class CollectibleManager : MonoBehaviour
{
	/// <summary>
	/// Static, so the count is shared across instances and scene loads. Nothing here resets it.
	/// </summary>
	public static int COLLECTIBLE_COUNT = 0;
	[HideInInspector]
	public List<CollectibleType> collectedItems = new List<CollectibleType>();
	
	private void OnEnable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		
		// Listen to messages from the message system.
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	private void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;

		// Stop listening to messages from the message system.
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	private void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == StandardItemPAlgorithm.ITEM_COLLECTED)
			ItemCollected(message.message);
	}
	
	private void ItemCollected(object ob)
	{
		// ob must box an int or an int-based enum value. Any other type throws
		// InvalidCastException.
		CollectibleType type = (CollectibleType)(int)ob;
		
		// Increase collectible counter.
		COLLECTIBLE_COUNT++;
		
		// Add the item we collected to our item list
		collectedItems.Add(type);
	}
}
