/*
 * Tracks the respawn checkpoint and detects lap completion. Every checkpoint the main body
 * collider enters becomes CheckpointManager.CurrentCheckpoint and broadcasts its rotation. The
 * starting checkpoint also takes that role on Start and on race restart. A checkpoint tagged
 * startline dispatches a lap-end message once per arming, and restart or an activate-finish-line
 * message arms it again.
 */
using UnityEngine;
using BrakeToWinModel;

public class Checkpoint : MonoBehaviour
{
	public bool startingCheckpoint = false;
	/// <summary>
	/// Arming flag for the finish line. It is cleared after a lap end, so re-entering the trigger
	/// counts no second lap until a message re-arms it.
	/// </summary>
	private bool activateFinishLine = true;
	
	// Use this for initialization
	private void Start ()
	{
		if(startingCheckpoint == true)
		{
			CheckpointManager.CurrentCheckpoint = gameObject;
			EventManagerJavaScript.BroadcastSetCheckpointRotation(transform.rotation);
			activateFinishLine = true;
		}
	}
	
	void OnEnable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		
		// Listen to messages from the message system.
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		
		// Stop listening to messages from the message system.
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == Common.RESTART_RACE && startingCheckpoint)
		{
			CheckpointManager.CurrentCheckpoint = gameObject;
			EventManagerJavaScript.BroadcastSetCheckpointRotation(transform.rotation);
			activateFinishLine = true;
		}
		
		if(message.token == Common.ACTIVATE_FINISH_LINE)
		{
			activateFinishLine = true;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name == "MainBodyCollider")
		{
			CheckpointManager.CurrentCheckpoint = gameObject;
			EventManagerJavaScript.BroadcastSetCheckpointRotation(transform.rotation);
		}
		
		if(transform.tag == "startline" && other.gameObject.name == "MainBodyCollider" && activateFinishLine)
		{
			MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			// Let everyone know the lap has ended.
			messageSystem.DispatchMessage(BrakeToWinModel.Common.LAP_END, this, this);
			// Tells the race GUI the car is inside the start line; OnTriggerExit sends false when
			// it leaves.
			messageSystem.DispatchMessage(RaceGUI.SET_CHECKPOINT, this, true);
			activateFinishLine = false;
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(transform.tag == "startline" && other.gameObject.name == "MainBodyCollider")
		{
			MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messageSystem.DispatchMessage(RaceGUI.SET_CHECKPOINT, this, false);
		}
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Vector3 theDirection = transform.TransformDirection(Vector3.left) * 10;
		Gizmos.DrawRay(transform.localPosition, theDirection);
		Vector3 theDirection2 = transform.TransformDirection(Vector3.right) * 10;
		Gizmos.DrawRay(transform.localPosition, theDirection2);
		// The renderer is hidden whenever editor gizmos are drawn and shown while the object is
		// selected.
		this.renderer.enabled = false;
	}
	
	private void OnDrawGizmosSelected()
	{
		this.renderer.enabled = true;
	}
}
