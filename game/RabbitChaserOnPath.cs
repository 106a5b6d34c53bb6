/*
 * Keeps a rabbit cube on a sampled iTweenPath and turns its offset from the car into steering and
 * camera-turn broadcasts, much like RabbitBehaviour but with other per-frame rules. The
 * nearest-sample search is centred on the current sample and always adds one step, so progress
 * tends to creep forward. Steering is eased from the last stored angle at a rate of
 * steeringDamping·deltaTime and scaled by the static autoBias. The line-offset correction grows
 * with the square of the offset. InitialiseRabbit must still run before GenerateRacingPath, and
 * Update stays idle until both have run.
 */
using UnityEngine;
using BrakeToWinModel;

public class RabbitChaserOnPath : MonoBehaviour {
	public bool racingLine;
	public bool showRabbit;
	public static float manualBias = 0.0f;
	/// <summary>
	/// Static, so it is shared by every instance; it multiplies the steering value before the final
	/// clamp.
	/// </summary>
	public static float autoBias = 1.0f;
	public float bufferZoneToRacingLine = 3f;
	public int trackPartition = 160; //amount of segments on the track
	public int cameraSeeFarAhead = 10; //how far the rabbit is placed
	public float smoothCamAng = 5.0f; //how smooth the rabbit is
	public float steeringDamping = 20.0f;
	
	private float 			m_pathProcentage;
	private float 			m_oldPathProcentage;
	private Vector3[] 		m_path;
	
	private float 			m_angleToSteer;
	private float 			m_distanceBetweenCarAndSteerPoint;
	private Vector3 		m_vecCarToSteerPoint = new Vector3(0,0,0);
	private string 			m_activePathName;
	/// <summary>
	/// These hold the eased steering and camera values between frames, since steerValue and
	/// sAngToLook are zeroed after each use.
	/// </summary>
	private float 			m_lastSteeringAngle;
	private float 			m_trackIncrement;
	
	private float			m_lastAngToLook;
	
	private LineRenderer 	m_lineRenderer;
	private Transform 		m_activeCar;
	
	//solid rabbit
	private GameObject 		m_rabbit;
	private Transform 		m_rabbitTransform;
	
	private bool			m_isGamePaused = false;
	
	private Vector3 	m_point;
	private Vector3 	m_cameraPoint;
	
	private Vector3 u = Vector3.zero;
	private Vector3 pq = Vector3.zero;
	private Vector3 carPosition = Vector3.zero;
	private Vector3 pathProcentage = Vector3.zero;
	private Vector3 pathProcentagePlusOne = Vector3.zero;
	private Vector3 pathProcentageMinusOne = Vector3.zero;
	private Vector3 pathSmallesValue = Vector3.zero;
	private Vector3 pathSecondSmallesValue = Vector3.zero;
	
	private float steerValue = 0f;
	private float tempPow = 0f;
	private float sAngToLook = 0f;
	private float procToLookAhead = 0f;
	private	float retProc = 0f;
	private int tempI = 0;
	private int smallestValue = 0;
	private int secondSmallestValue = 0;
	private float dist = 0;
	private int tempIPlusOne = 0;
	private float dist1 = 0f;
	private int tempIMinusOne = 0;
	private float dist2 = 0f;
	
	public static int amountToTurnCameraInCorner = 8;
	
	private bool isInitialised = false;
	
	void OnEnable(){
		// Only checkpoint resets and pause are handled here.
		EventManagerJavaScript.resetCarToCheckpoint += ResetRabbitToCar;
		EventManagerJavaScript.onPause += HandlePause;
	}
	
	void OnDisable(){
		EventManagerJavaScript.resetCarToCheckpoint -= ResetRabbitToCar;
		EventManagerJavaScript.onPause -= HandlePause;
	}
	
	// Use this for initialization
	void Start () {
		if( racingLine == true ){
			m_lineRenderer = this.gameObject.AddComponent(typeof(LineRenderer)) as LineRenderer;
		}
		
		GameSystem		game_system		= ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		GameObject		passed_instance	= game_system.Registry.CarInstance;
		
		if( passed_instance == null )
		{
			// Listen to the messaging system, just in case we don't have the car yet.
			
			MessageSystem message_system = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			
			message_system.OnGenericMessage += HandleMessagingOnGenericMessage;
		} else
		{
			InitialiseRabbit(passed_instance);
			GenerateRacingPath();
		}
	}

	private void HandleMessagingOnGenericMessage(Message message)
	{
		if( message.token != Common.CAR_CONFIGURED )
		{
			return;
		}
		
		GameObject passed_instance = message.message as GameObject;
		
		// Only the first CAR_CONFIGURED message is used, since the handler unsubscribes after
		// initialising.
		InitialiseRabbit(passed_instance);
		GenerateRacingPath();
		MessageSystem message_system = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		message_system.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void InitialiseRabbit(GameObject car)
	{
		m_activePathName = GetComponent<iTweenPath>().pathName;
		m_rabbit = GameObject.CreatePrimitive(PrimitiveType.Cube);
		m_rabbit.name = "Rabbit";
		m_rabbitTransform = m_rabbit.transform;
		m_rabbitTransform.position = Vector3.zero;
		m_rabbit.GetComponent<BoxCollider>().enabled = false;
		
		if( showRabbit == false ){
			m_rabbit.GetComponent<MeshRenderer>().enabled = false;
		}
		
		m_activeCar = car.transform;
		m_trackIncrement = 1.0f / trackPartition;
		
		isInitialised = true;
	}
	
	void HandlePause( bool pauseValue ){
		m_isGamePaused = pauseValue;
	}
	
	public float GetPathProcentage()
	{
		return m_pathProcentage;
	}
	
	public Vector3[] GetPath()
	{
		return iTweenPath.GetPath( m_activePathName );
	}
	
	public int GetTrackPartition()
	{
		return trackPartition;
	}
	
	void Update () {
		if( m_isGamePaused == true ){
			return;
		}
		
		if( !isInitialised ) 
		{
			return;
		}
		
		
		m_pathProcentage = GetClosestProcentageToTheCar();
		
		
		if( m_pathProcentage != m_oldPathProcentage ) 
		{
			// The rabbit is placed whenever progress changes, however far it jumps.
			iTween.PutOnPathMELREMEX( m_rabbit, m_path, m_pathProcentage );
		}
		
		if( m_pathProcentage >= 0.58 && m_pathProcentage <= 0.62 )
		{
			MessageSystem message_system = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			message_system.DispatchMessage( Common.ACTIVATE_FINISH_LINE, this, this );
		}
		
		// The camera aim comes before the LookAt at m_point, so each value reads its own
		// orientation of the rabbit.
		CalculateCameraAngle();
		
		if( m_pathProcentage != m_oldPathProcentage ) 
		{
			// Always one sample ahead of progress, whatever the speed.
			m_point = iTween.PointOnPathMELREMEX( m_path, (m_pathProcentage + m_trackIncrement ) );
		}
		
		m_rabbitTransform.LookAt(m_point);
		
		EventManagerJavaScript.BroadcastRabbitRotation(m_rabbitTransform.eulerAngles.y);
		m_angleToSteer = Vector3.Dot( m_rabbitTransform.forward, m_activeCar.right );
		EventManagerJavaScript.BroadcastCarRabbitDot(Mathf.Abs(m_angleToSteer));
		
		
		tempPow = 0;
		// Squared offset: 1.5 units with the 3 unit buffer gives 0.25, and about 2.85 units or
		// more reaches the 0.9 cap.
		tempPow = Mathf.Clamp( Mathf.Pow(m_distanceBetweenCarAndSteerPoint / bufferZoneToRacingLine, 2), -0.9f, 0.9f);
		
		
		
		if(Vector3.Dot( m_vecCarToSteerPoint, m_activeCar.right ) <= 0 ) {
			m_angleToSteer += tempPow;
		} else {
			m_angleToSteer -=tempPow;
		}
		
		// At 60 fps the factor is 20/60 ≈ 0.33. From 0.05 s frames upward it reaches 1, which
		// Mathf.Lerp clamps, so the steering then jumps straight to its target.
		steerValue = Mathf.Lerp(m_lastSteeringAngle, m_angleToSteer, steeringDamping * Time.deltaTime );
		
		EventManagerJavaScript.BroadcastSetSteer( Mathf.Clamp( (steerValue * autoBias), -0.99f, 0.99f ) );
		
		m_lastSteeringAngle = steerValue;
		steerValue = 0;
		
		m_oldPathProcentage = m_pathProcentage;
	}
	
	void CalculateCameraAngle()
	{
		procToLookAhead = m_pathProcentage + (cameraSeeFarAhead * m_trackIncrement );
		
		if( procToLookAhead >= 1.0f ){
			procToLookAhead -= 1.0f;
		}
		
		if( m_pathProcentage != m_oldPathProcentage ) 
		{
			
			//calculate ahead rabbit
			
			m_cameraPoint = iTween.PointOnPathMELREMEX( m_path, procToLookAhead );
		}
		m_rabbitTransform.LookAt(m_cameraPoint);
		
		// Eases from the stored angle by smoothCamAng·deltaTime, and the result is stored again
		// after broadcasting.
		sAngToLook = Mathf.Lerp( m_lastAngToLook, Vector3.Dot( m_rabbitTransform.forward, m_activeCar.right), smoothCamAng * Time.deltaTime);
		
		EventManagerJavaScript.BroadcastSetCameraTurnAngle( sAngToLook * amountToTurnCameraInCorner * 5 );
		m_lastAngToLook = sAngToLook;
		
		sAngToLook = 0;
	}
	
	public float ShortestDistancePointToLine3D(Vector3 point1OnTheLine, Vector3 point2OnTheLine, Vector3 point)
	{
		u.x = point2OnTheLine.x - point1OnTheLine.x;
		u.y = point2OnTheLine.y - point1OnTheLine.y;
		u.z = point2OnTheLine.z - point1OnTheLine.z;
		
		pq.x = point.x - point1OnTheLine.x;
		pq.y = point.y - point1OnTheLine.y;
		pq.z = point.z - point1OnTheLine.z;
		
		return  Vector3.Magnitude(Vector3.Cross(pq,u)) / Vector3.Magnitude(u);
		
	}
	
	private float GetClosestProcentageToTheCar()
	{
		retProc = 0;
		// No decrement here: progress 0.5 with 160 partitions gives index 80, so samples 79, 80
		// and 81 are compared.
		tempI = Mathf.RoundToInt(m_pathProcentage * trackPartition);
		// Progress can reach exactly 1.0 through the return below; index 160 then wraps to 0.
		if( tempI >= trackPartition ){
			tempI = 0;
		}
		
		smallestValue = 0;
		secondSmallestValue = 0;
		carPosition = m_activeCar.position;
		carPosition.y = 0;
		pathProcentage = m_path[tempI];
		pathProcentage.y = 0;
		
		dist = Mathf.Abs( Vector3.SqrMagnitude(pathProcentage - carPosition));
		
		tempIPlusOne = tempI + 1;
		if( tempI == (trackPartition -1)){
			tempIPlusOne = 0;
		}
		
		pathProcentagePlusOne = m_path[tempIPlusOne];
		pathProcentagePlusOne.y = 0;
		
		dist1 = Mathf.Abs( Vector3.SqrMagnitude( pathProcentagePlusOne  - carPosition));
		
		tempIMinusOne = tempI - 1;
		if( tempI == 0 ){
			tempIMinusOne = trackPartition - 1;
		}
		
		pathProcentageMinusOne = m_path[tempIMinusOne];
		pathProcentageMinusOne.y = 0;
		
		dist2 = Mathf.Abs( Vector3.SqrMagnitude( pathProcentageMinusOne  - carPosition));
		
		if( (dist2 <= dist) && (dist2 <= dist1 )) {
			smallestValue = tempIMinusOne;
			retProc =  m_pathProcentage - m_trackIncrement;
			if( dist < dist1 ){
				secondSmallestValue = tempI;
			} else {
				secondSmallestValue = tempIPlusOne;
			}
			
			EventManagerJavaScript.BroadcastDistanceFromRacingLine( dist2 );
		}
		if( (dist1 <= dist) && (dist1 <= dist2 )) {
			smallestValue = tempIPlusOne;
			retProc = m_pathProcentage + m_trackIncrement;
			if( dist < dist2 ){
				secondSmallestValue = tempI;
			} else {
				secondSmallestValue = tempIMinusOne;
			}
			EventManagerJavaScript.BroadcastDistanceFromRacingLine( dist1 );
		}
		// A later match overwrites an earlier one, so the current sample wins any tie.
		if( (dist <= dist2) && (dist <= dist1 )) {
			smallestValue = tempI;
			retProc = m_pathProcentage;
			if( dist2 < dist1 ){
				secondSmallestValue = tempIMinusOne;
			} else {
				secondSmallestValue = tempIPlusOne;
			}
			EventManagerJavaScript.BroadcastDistanceFromRacingLine( dist );
		}
		
		pathSmallesValue = m_path[smallestValue];
		pathSmallesValue.y = 0;
		
		pathSecondSmallesValue = m_path[secondSmallestValue];
		pathSecondSmallesValue.y = 0;
		
		m_vecCarToSteerPoint = carPosition - pathSmallesValue;//calc the distance vector from the car to the point
		m_distanceBetweenCarAndSteerPoint = ShortestDistancePointToLine3D( pathSmallesValue, pathSecondSmallesValue, carPosition );
		
		if( retProc >= 1f || retProc <  0f ){
			retProc = 0.0f;
		}
		// The extra step biases progress forward. From 0.5, a nearest current sample returns
		// 0.50625, a nearest next sample returns 0.5125 and a nearest previous sample returns 0.5
		// again. From 0.99375, a nearest next sample returns 1.0.
		return retProc + m_trackIncrement;
	}
	
	private void GenerateRacingPath()
	{
		m_path = null;
		m_path = new Vector3[trackPartition];
		if( racingLine == true )
		{
			m_lineRenderer.material = new Material( Shader.Find("Particles/Additive") );
			m_lineRenderer.SetColors( Color.cyan, Color.cyan );
			m_lineRenderer.SetWidth(0.1f, 0.1f);
			m_lineRenderer.SetVertexCount( trackPartition );
		}
		
		for( int i = 0; i < trackPartition; i++ ) 
		{
			float newProc = (float)i / (float)trackPartition;
			m_path[i] = iTween.PointOnPathMELREMEX( iTweenPath.GetPath( m_activePathName ), newProc );
			if( racingLine == true )
			{
				m_lineRenderer.SetPosition( i, m_path[i] );
			}
		}
		
		// The rabbit is not placed here and no points are set. Because the search's result is
		// always at least one step above 0, the first Update always sees progress change and sets
		// them.
		EventManagerJavaScript.BroadcastPathSet( m_path );
	}
	
	void ResetRabbitToCar( Vector3 position, Quaternion rotation )
	{
		//find the closest position on the track
		float dist = 100000f;
		int index = 0;
		
		Vector3 carPosition = position;
		carPosition.y = 0;
		
		// With <=, the last of several equal distances wins, and if every sample is more than
		// about 316 units away the index stays 0.
		for( int i = 0; i < m_path.Length; i++ ){
			Vector3 pathProcentage2 = m_path[i];
			pathProcentage2.y = 0;
			float d = Mathf.Abs( Vector3.SqrMagnitude(pathProcentage2 - carPosition));
			if( d <= dist ){
				dist = d;
				index = i;
			}
		}
		
		float closestPoint = (float)index / (float)trackPartition;
		
		iTween.PutOnPathMELREMEX( m_rabbit, m_path, closestPoint );
		m_pathProcentage = closestPoint;
	}

	/// <summary>
	/// Empty, so nothing is drawn in the editor for this component.
	/// </summary>
	private void OnDrawGizmos() {

	}
}
