/*
 * Lets a physics object be hidden, deactivated or returned to its start pose through three
 * EventManagerGameGUI events. Start records the pose, and a reset restores it with zero
 * velocities, but only if the position has changed. Subscriptions last from Awake to OnDestroy, so
 * a deactivated object still receives the show event.
 */
using UnityEngine;
using MELREMEX;

public class Destructible : MonoBehaviour {
	[HideInInspector]
	public Vector3 oldPos;
	[HideInInspector]
	public Quaternion oldRot;

	private void Awake()
	{
		EventManagerGameGUI.onResetDestructible += OnResetDestructible;
		EventManagerGameGUI.onHideDestructible += OnHideDestructible;
		EventManagerGameGUI.onShowDestructible += OnShowDestructible;
	}
	
	private void OnDestroy()
	{
		EventManagerGameGUI.onResetDestructible -= OnResetDestructible;
		EventManagerGameGUI.onHideDestructible -= OnHideDestructible;
		EventManagerGameGUI.onShowDestructible -= OnShowDestructible;
	}
	
	private void Start()
	{
		oldPos = transform.position;
		oldRot = transform.rotation;
	}
	
	private void OnHideDestructible(bool isEnabled)
	{
		// Hiding turns off gravity, rendering and collision together, leaving the object in place.
		rigidbody.useGravity = isEnabled;	
		renderer.enabled = isEnabled;
		collider.enabled = isEnabled;
	}
	
	private void OnShowDestructible(bool isEnabled)
	{
		gameObject.SetActive(isEnabled);	
	}
	
	private void OnResetDestructible()
	{
		if(transform.position != oldPos)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			transform.position = oldPos;
			transform.rotation = oldRot;			
		}
		
		}	
	}
