using UnityEngine;
using BrakeToWinModel;

public class CamOrbit : MonoBehaviour
{
	private float Distance = 4f;

	public float xSpeed = 20f;
	public float ySpeed = 4f;

	public float yMinLimit = 1.8f;
	public float yMaxLimit = 50f;
	private float distMinLimit = 4f;
	
	public float orbitDamping = 20f;
	public float distDamping = 4f;

	private Transform target; // The target Transform object
	public Vector3 position; // The position to move the camera to
	float mouseX, mouseY, dist; // Mouse positions + distance from player
	float sign = -1f;
	
	//smooth out rotation of the camera
	Vector3 desiredPosition; //Desired position of the camera

	//variables for checking for terrain between vehicle and camera, with subsequent pulling in of camera
	private float OcclusionDistanceStep = 2f; // The max distance to move along when checking for occlusion
	public int MaxOcclusionChecks = 10; // Max number of loops perf8ormed to see if we're obscured
	public float DistanceResumeSmooth = 4f; // How fast we resume after the camera has been obscured
	private float distanceSmooth = 4f; // distance smoothness
	private Transform camTransform;
	private float preOccludedDistance; //previous distance to player
	private float velDistance;
	private float desiredDistance; // the distance we want the camera to be

	//view frustum
	private Vector3 UpperLeft;
	private Vector3 UpperRight;
	private Vector3 LowerLeft;
	private Vector3 LowerRight;
	private float deltaTime;
	private float lastFrameTime;

	void Start () 
	{
		// Get our centre target - "playerCar"
		GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		GameObject playerCar = gameSystem.Registry.CarInstance;

		//if LevelManager isn't called before CamOrbit, register for message and take the built car then
		//this is because CamOrbit likes to get scripts in alphabetical order first, ignoring overriding
		if ( playerCar == null )
		{
			MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		}else
		{
			target = playerCar.transform;
		}

		dist = Distance;

		//for occlusion detection
		preOccludedDistance = Distance;
		desiredDistance = Distance;
	}

	void HandleMessagingOnGenericMessage(Message message)
	{
		if (message.token != Common.CAR_CONFIGURED)
			return;

		GameObject go = message.message as GameObject;
		target = go.transform;

		//release messaging
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	void OnEnable()
	{
		//Set to current transform
		camTransform = transform;
		var angles = camTransform.eulerAngles;
		mouseX = angles.y;
		mouseY = angles.x;
		dist = Distance;
		desiredDistance = Distance;
		//This starts the code's frame counter
		lastFrameTime = Time.realtimeSinceStartup;
		
	}

	void Update()
	{
		//Update the deltaTime variable
		//Deals with different FPS
		deltaTime = Time.realtimeSinceStartup - lastFrameTime;
		lastFrameTime = Time.realtimeSinceStartup;
	}


//Instead, using LateUpdate can help alleviate campera jitter issues, more smooth
	void LateUpdate()
	{
		//Check target is valid
		if (!target)
			return;

		mouseX += xSpeed * deltaTime;
		mouseY += sign * ySpeed * deltaTime;

		//Clamp vertical movement
		mouseY = ClampAngle(mouseY, yMinLimit, yMaxLimit);

		//Occlusion Stuffing
		int count = 0;

		do
		{
			//calculate the desired position
			CalculateDesiredPosition();
			count++;
		}
		while ( CheckIfOccluded(count) );
	
		
		UpdatePosition();
	}

	void CalculateDesiredPosition()
	{
		//Evaluate distance
		//Check if player was occluded in last frame, if so then put camera back in
		ResetDesiredDistance();
		Distance = Mathf.SmoothDamp(Distance, desiredDistance, ref velDistance, distanceSmooth);

		//Calculate desired camera position
		desiredPosition = CalculatePosition(mouseY, mouseX, Distance);
	}

	Vector3 CalculatePosition(float rotationX, float rotationY, float distance)
	{
		Vector3 direction = new Vector3(0, 0, -distance);
		Quaternion rotation = Quaternion.Euler(rotationX, rotationY, 0);
		return target.position + (rotation * direction);
	}

	void ResetDesiredDistance()
	{
		if (desiredDistance < preOccludedDistance)
		{
			Vector3 pos = CalculatePosition(mouseY, mouseX, preOccludedDistance);

			//send raycast
			float nearestDistance = CheckCameraPoints(target.position, pos);

			if (nearestDistance == -1f || nearestDistance > preOccludedDistance)
			{
				desiredDistance = preOccludedDistance;
			}
		}
	}

	/// <summary>
	/// Sends 5 thin rays to check for terrain occlusion
	/// </summary>
	/// <returns>-1f if no collision OR the distance to the obstructing collider</returns>
	float CheckCameraPoints(Vector3 from, Vector3 to)
	{
		float nearestDistance = -1;
		PopulateClipPoints(to);

		//This function that takes the viewing frustums based on FoV of the camera, that is 4 points, then center of which is the last one

		RaycastHit hitInfo;

		if ( Physics.Linecast(from, UpperLeft, out hitInfo) )
		{
			if ( hitInfo.collider.tag != "Player" )
			{
				nearestDistance = hitInfo.distance;
			}
		}

		if ( Physics.Linecast(from, LowerLeft, out hitInfo) )
		{
			if ( hitInfo.collider.tag != "Player" )
			{
				if ( hitInfo.distance < nearestDistance || nearestDistance == -1 )
					nearestDistance = hitInfo.distance;
			}
		}

		if ( Physics.Linecast(from, UpperRight, out hitInfo) )
		{
			if ( hitInfo.collider.tag != "Player" )
			{
				if ( hitInfo.distance < nearestDistance || nearestDistance == -1 )
					nearestDistance = hitInfo.distance;
			}
		}

		if ( Physics.Linecast(from, LowerRight, out hitInfo) )
		{
			if ( hitInfo.collider.tag != "Player" )
			{
				if ( hitInfo.distance < nearestDistance || nearestDistance == -1 )
					nearestDistance = hitInfo.distance;
			}
		}


		//to for player camera centering

		if (Physics.Linecast(from, to + transform.forward * -Camera.main.nearClipPlane, out hitInfo))
		{
			if ( hitInfo.collider.tag != "Player" )
			{
				if ( hitInfo.distance < nearestDistance || nearestDistance == -1 )
					nearestDistance = hitInfo.distance;
			}
		}

		return nearestDistance;
	}


	bool CheckIfOccluded(int count)
	{
		bool isOccluded = false;

		float occlusionCheck = CheckCameraPoints(target.position, desiredPosition);

		if ( occlusionCheck != -1f ) //if occluded
		{
			if ( count < MaxOcclusionChecks )
			{
				isOccluded = true;
				Distance -= OcclusionDistanceStep;

				if ( Distance < distMinLimit )
				{
					Distance = distMinLimit;
				}
			}
			else
			{
				Distance = distMinLimit - Camera.main.nearClipPlane;
			}

			desiredDistance = Distance;
			distanceSmooth = DistanceResumeSmooth;
		}

		return isOccluded;
	}

	void UpdatePosition()
	{
		if ( target == null)
			return;

		dist = Mathf.Lerp(dist, Distance, distDamping * deltaTime);

		camTransform.rotation = Quaternion.Slerp(camTransform.rotation, Quaternion.Euler(mouseY, mouseX, 0), deltaTime * orbitDamping);
		camTransform.position = (camTransform.rotation) * new Vector3(0f, 0f, -dist) + target.position;
	}

	/// <summary>
	/// Populate a frustum of points at the provided position based on camera params
	/// </summary>
	void PopulateClipPoints(Vector3 pos)
	{
		if (Camera.main == null)
			return;

		float halfFOV = (Camera.main.fieldOfView / 2) * Mathf.Deg2Rad;
		float aspect = Camera.main.aspect;
		float distance = Camera.main.nearClipPlane;
		
		float height = distance * Mathf.Tan(halfFOV);
		float width = height * aspect;

		//bottom right
		LowerRight = pos + camTransform.right * width;
		LowerRight -= camTransform.up * height;
		LowerRight += camTransform.forward * distance;

		//bottom left
		LowerLeft = pos - camTransform.right * width;
		LowerLeft -= camTransform.up * height;
		LowerLeft += camTransform.forward * distance;

		//top right
		UpperRight = pos + camTransform.right * width;
		UpperRight += camTransform.up * height;
		UpperRight += camTransform.forward * distance;

		//top left
		UpperLeft = pos - camTransform.right * width;
		UpperLeft += camTransform.up * height;
		UpperLeft += camTransform.forward * distance;
	}

	float ClampAngle(float angle, float min, float max)
	{
		// loop around if angles go below small or exceed larger number
		while (max < min)
			max += 360;
		
		while (angle > max)
			angle -= 360;
		while (angle < min)
			angle += 360;
					
		// clamp below is slightly backwards due to adjustments made
		// to the mouseY movement. Adjust minLimit and maxLimit in
		// the inspector, not here.
		if (angle > max)
		{
			// lower the min limit
			float midRange = (max + min) * 0.5f;
			float fromMid =  angle - midRange;
			if (fromMid<180)
			{
				sign = -1.0f;
				return max;
			}
			else
			{
				sign = 1.0f;
				return min;
			}				
		}	
				
		return angle;
	}
}
