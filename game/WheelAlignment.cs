/*
 * Keeps a visual wheel matched to its WheelCollider every frame and drives skid effects. Update
 * raycasts down to seat the wheel on the ground or at full suspension drop, then spins and steers
 * it. It then reads the ground hit to emit slip particles, play or stop this wheel's skid sound
 * and add skidmarks. The car speed comes from RaceGUI speed messages.
 */
using UnityEngine;


public class WheelAlignment : MonoBehaviour
{
	public int wheelID;
	public WheelCollider wheelCollider;
	public ParticleEmitter slipPrefab;
	private float m_rotationValue = 0;
	public LayerMask m_layerMask;
	private Vector3 m_colliderCenterPoint;
	private Transform m_colliderTransform;
	/// <summary>
	/// Holds the last AddSkidMark result, fed into the next call; it is reset to -1 once m_timer
	/// passes 0.1 s without a road skid.
	/// </summary>
	private int lastSkidMark = -1;
	
	private SkidMarks m_skidmarks;
	private float m_timer = 0.0f;
	
	// This is needed to make sure the rim of the wheel never goes below the terrain
	private float m_wheelOffsetZ;
	private float m_wheelOffsetX;
	private float carSpeed;
	private float absSidewaysSlip;
	private float absForwardSlip;
	
	void Start()
	{
		// Inverting the inspector mask makes the raycast ignore the chosen layers and hit all
		// others.
		m_layerMask = ~m_layerMask;
		m_colliderTransform = wheelCollider.transform;
		m_skidmarks = FindObjectOfType<SkidMarks>();
		// World z and x offsets from this wheel to the collider centre, taken once here and later
		// subtracted along the collider's forward and right axes.
		m_wheelOffsetZ = wheelCollider.transform.position.z + wheelCollider.center.z - transform.position.z;
		m_wheelOffsetX = wheelCollider.transform.position.x + wheelCollider.center.x - transform.position.x;

		BrakeToWinModel.MessageSystem messageSystem = BrakeToWinModel.ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}

	void OnDisable()
	{
		BrakeToWinModel.MessageSystem messageSystem = BrakeToWinModel.ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;

		// Stop listening to messages from the message system.
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void HandleMessagingOnGenericMessage (BrakeToWinModel.Message message)
	{
		if(message.token == RaceGUI.SET_SPEED)
		{
			carSpeed = (float)message.message;
		}
	}
	
	void Update()
	{
		if(m_timer < 0.1f)
		{
			m_timer += Time.deltaTime;
		}
		if (m_timer > 0.1f)
		{
			lastSkidMark = -1;
		}
		
		m_colliderCenterPoint = m_colliderTransform.TransformPoint(wheelCollider.center);
		RaycastHit hit;
		// The ray covers suspension travel plus radius, so a hit means the tyre touches ground and
		// the wheel sits one radius above the hit point.
		if (Physics.Raycast(m_colliderCenterPoint,
		                    -wheelCollider.transform.up,
		                    out hit, wheelCollider.suspensionDistance + wheelCollider.radius, m_layerMask)) 
		{
			transform.position = hit.point + wheelCollider.transform.up * wheelCollider.radius - wheelCollider.transform.forward * m_wheelOffsetZ
				- wheelCollider.transform.right * m_wheelOffsetX;
		}
		else
		{
			transform.position = m_colliderCenterPoint - wheelCollider.transform.up * wheelCollider.suspensionDistance - wheelCollider.transform.forward * m_wheelOffsetZ
				- wheelCollider.transform.right * m_wheelOffsetX;
		}
		
		transform.rotation = wheelCollider.transform.rotation * Quaternion.Euler(m_rotationValue, wheelCollider.steerAngle, 0); 
		// rpm times 6 gives degrees per second; e.g. 100 rpm over 0.02 s adds 12 degrees.
		m_rotationValue += wheelCollider.rpm * 6f * Time.deltaTime;
		
		// Add skidmarks for car hand brake
		WheelHit wheelHit;
		wheelCollider.GetGroundHit(out wheelHit);
		absSidewaysSlip = Mathf.Abs(wheelHit.sidewaysSlip);
		absForwardSlip = Mathf.Abs(wheelHit.forwardSlip);
		
		bool isOnRoad = false;
		if(wheelHit.collider != null && wheelHit.collider.tag == "road")
			isOnRoad = true;
		
		// On road, particles emit for forward slip over 0.1 below speed 10, forward slip over 10,
		// or sideways slip over 20.
		if(absForwardSlip > 0.1f && carSpeed < 10f && isOnRoad)
			EmitSkiddingParticles();
		else if( absForwardSlip > 10f && isOnRoad)
			EmitSkiddingParticles();
		else if(absSidewaysSlip > 20f && isOnRoad)
			EmitSkiddingParticles();
		else if(slipPrefab)
			slipPrefab.emit = false;

		// New Skidmarks
		SoundManager soundManager = BrakeToWinModel.ModelLocator.GetModelInstance <SoundManager>() as SoundManager;
		// Sideways slip over 10 broadcasts skidding anywhere, but sound and skidmarks need the
		// road tag.
		if(absSidewaysSlip > 10f)
		{
			EventManagerJavaScript.BroadcastSkidding ();
			
			if(isOnRoad)
			{
				soundManager.PlaySoundSkid("skid_01", wheelID);
				
				if( m_skidmarks == null)
				{
					m_skidmarks = FindObjectOfType<SkidMarks>();
					Debug.Log(m_skidmarks);
				}
				lastSkidMark = m_skidmarks.AddSkidMark(wheelHit.point, wheelHit.normal, absSidewaysSlip, lastSkidMark);
				
				
				m_timer = 0.0f;
			}
		}
		else
		{
			soundManager.StopSoundSkid(wheelID);
		}
	}
	
	private void EmitSkiddingParticles()
	{
		if(slipPrefab)
		{
			// A forward slip of 30 adds 0.5, giving particle sizes 0.6 to 1.9.
			slipPrefab.minSize = 0.1f + (absForwardSlip/60);
			slipPrefab.maxSize = 1.4f + (absForwardSlip/60);
			slipPrefab.emit = true;
		}
	}
	
	private void Message(string token, object sender, object message)
	{
		BrakeToWinModel.MessageSystem messageSystem = BrakeToWinModel.ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;
		// Send any -gameplay- related messages.
		messageSystem.DispatchMessage(token, sender, message);
	}
}
