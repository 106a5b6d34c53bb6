/*
 * Lays out one labelled entry in a mode list: it sets its label, object name and index, sizes its
 * collider and clip region to a grid cell, and points its button messages at a parent. It
 * subscribes to the MessageSystem while enabled, but its handler takes no action.
 */
using UnityEngine;
using BrakeToWinModel;

public class ModeGUIItem : MonoBehaviour {
	
	public UILabel nameLabel;

	[HideInInspector]
	public int index;
	
	// Use this for initialization
	void OnEnable () {
		
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	// Use this for initialization
	void Start () {

	}

	void HandleMessagingOnGenericMessage (Message message)
	{

	}

	public void SetLabel(string newName){
		nameLabel.text = newName;
	}
	
	/// <summary>
	/// Width is trimmed by ten units so neighbouring cells leave a gap; a 200 by 60 cell gives a
	/// 190 by 60 collider and clip region.
	/// </summary>
	public void SetContainer(Vector2 cell){
		transform.GetComponent<BoxCollider>().size = new Vector3(cell.x - 10, cell.y, 1);
		transform.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, cell.x - 10, cell.y);
	}
	
	public void SetName(string newName){
		transform.name = newName;
	}
	
	public void SetIndex(int newIndex){
		index = newIndex;
	}
	
	public void SetParent(GameObject go){
		// Redirects every UIButtonMessage on this object to the given target.
		UIButtonMessage[] buttons = transform.GetComponents<UIButtonMessage>();
		foreach(UIButtonMessage b in buttons){
			b.target = go;	
		}
	}

	void Message (string token, object sender, object message)
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}
