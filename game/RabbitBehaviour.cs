/*
 * Keeps a cube named "Rabbit" on a path sampled from a named iTweenPath and turns its offset from
 * the car into steering and camera-turn values each frame. Start, or a CAR_CONFIGURED message,
 * supplies the car. InitialiseRabbit must then run before GenerateRacingPath, which fills m_path
 * with trackPartition evenly spaced samples. Each Update moves the lap progress by at most one
 * sample toward the sample nearest the car. It then aims the rabbit at a look-ahead point for the
 * camera and at a speed-scaled point for steering, and broadcasts both through
 * EventManagerJavaScript. Reset events put the rabbit back by progress alone.
 */
using UnityEngine;
using BrakeToWinModel;

public class RabbitBehaviour : MonoBehaviour {
    public bool racingLine;
    public bool showRabbit;
    
    public float bufferZoneToRacingLine = 3f;
    public int trackPartition = 160; //amount of segments on the track
    public int cameraSeeFarAhead = 10; //how far the rabbit is placed
    public float smoothCamAng = 5f; //how smooth the rabbit is
    public float steeringDamping = 20f;
 
    /// <summary>
    /// Lap fraction of the sample nearest the car, kept in [0,1) because
    /// GetClosestProcentageToTheCar and ResetRabbitToCar only produce values in that range;
    /// m_oldPathProcentage holds last frame's value so path points are recomputed only when
    /// progress moves.
    /// </summary>
    private float 			m_pathProcentage;
    private float 			m_oldPathProcentage;
    private Vector3[] 		m_path;
    
    private float 			m_angleToSteer;
    /// <summary>
    /// GetClosestProcentageToTheCar refreshes both of these. The distance is the car's horizontal
    /// distance from the line through the two nearest samples. The vector runs from the nearest
    /// sample to the car, and its sign against the car's right axis picks which way Update applies
    /// the correction.
    /// </summary>
    private float 			m_distanceBetweenCarAndSteerPoint;
    private Vector3 		m_vecCarToSteerPoint = new Vector3(0,0,0);
    private string 			m_activePathName;
    private float 			m_trackIncrement;
    
    private LineRenderer 	m_lineRenderer;
    private Transform 		m_activeCar;
    
    //solid rabbit
    private GameObject 		m_rabbit;
    private Transform 		m_rabbitTransform;
    
    private bool			m_isGamePaused = false;
    
    private Vector3 	m_point;
    private Vector3 	m_cameraPoint;
    
    /// <summary>
    /// Scratch values reused by the per-frame search and distance code instead of locals; each is
    /// overwritten before it is read.
    /// </summary>
    private Vector3 u = Vector3.zero;
    private Vector3 pq = Vector3.zero;
    private Vector3 carPosition = Vector3.zero;
    private Vector3 pathProcentage = Vector3.zero;
    private Vector3 pathProcentagePlusOne = Vector3.zero;
    private Vector3 pathProcentageMinusOne = Vector3.zero;
    private Vector3 pathSmallesValue = Vector3.zero;
    private Vector3 pathSecondSmallesValue = Vector3.zero;
    
    /// <summary>
    /// steerValue and sAngToLook carry over between frames, because each is lerped from its own
    /// previous value.
    /// </summary>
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

    /// <summary>
    /// Static, so it is shared by every instance; CalculateCameraAngle also multiplies by 5, so the
    /// default gives a factor of 40.
    /// </summary>
    public static int amountToTurnCameraInCorner = 8;
    
    private bool isInitialised = false;
    
    void OnEnable(){
        EventManagerJavaScript.resetCarToStart += ResetCarToStart;
        EventManagerJavaScript.resetCarToCheckpoint += ResetRabbitToCar;
        EventManagerJavaScript.onPause += HandlePause;
    }

    void OnDisable(){
        EventManagerJavaScript.resetCarToStart -= ResetCarToStart;
        EventManagerJavaScript.resetCarToCheckpoint -= ResetRabbitToCar;
        EventManagerJavaScript.onPause -= HandlePause;

        // Removing the message handler here is harmless even when it was never added or has
        // already removed itself, since removing an absent delegate changes nothing.
        MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;

        messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
    }

    // Use this for initialization
    void Start () {
        // The LineRenderer has to exist before GenerateRacingPath, which configures it whenever
        // racingLine is set.
        if( racingLine == true ){
            m_lineRenderer = this.gameObject.AddComponent(typeof(LineRenderer)) as LineRenderer;
        }

        GameSystem		game_system		= ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        GameObject		passed_instance	= game_system.Registry.CarInstance;
        
        // The car may not be registered yet, so initialisation is postponed until the message
        // arrives and isInitialised keeps Update idle until then.
        if( passed_instance == null )
        {
            // Listen to the messaging system, just in case we don't have the car yet.
            
            MessageSystem message_system = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            
            message_system.OnGenericMessage += HandleMessagingOnGenericMessage;
        } else
        {
            m_activeCar = passed_instance.transform;
            InitialiseRabbit();
            GenerateRacingPath();
        }
    }
    
    void InitialiseRabbit()
    {
        // Needs an iTweenPath component on the same GameObject; its pathName selects the path that
        // is sampled.
        m_activePathName = GetComponent<iTweenPath>().pathName;
        m_rabbit = GameObject.CreatePrimitive(PrimitiveType.Cube);
        m_rabbit.name = "Rabbit";
        m_rabbitTransform = m_rabbit.transform;
        m_rabbitTransform.position = Vector3.zero;
        // With its collider disabled, the cube takes part in no physics contacts and only serves
        // as an orientable marker.
        m_rabbit.GetComponent<BoxCollider>().enabled = false;
        
        if( showRabbit == false ){
            m_rabbit.GetComponent<MeshRenderer>().enabled = false;
        }
        
        // With the default of 160 partitions, one sample step is 0.00625 of the lap. isInitialised
        // is set last, after everything Update reads has been assigned.
        m_trackIncrement = 1.0f / trackPartition;

        isInitialised = true;
    }
    
    void HandleMessagingOnGenericMessage(Message message)
    {
        if( message.token != Common.CAR_CONFIGURED )
        {
            return;
        }
        
        GameObject passed_instance = message.message as GameObject;
        
        // Only the first CAR_CONFIGURED message initialises the rabbit, because the handler
        // unsubscribes right after.
        m_activeCar = passed_instance.transform;
        InitialiseRabbit();
        GenerateRacingPath();
        MessageSystem message_system = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        message_system.OnGenericMessage -= HandleMessagingOnGenericMessage;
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
        // Returns the path's control points from iTweenPath, not the sampled m_path.
        return iTweenPath.GetPath( m_activePathName );
    }
    
    public int GetTrackPartition()
    {
        return trackPartition;
    }

    // Update is called once per frame
    void Update ()
{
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
            if( Mathf.Abs(m_pathProcentage - m_oldPathProcentage) < 0.1f)
            {
                // Skips placement on large jumps, e.g. when the wrap takes progress from 0.99375
                // straight to 0 (a difference of 0.99375).
                iTween.PutOnPathMELREMEX( m_rabbit, m_path, m_pathProcentage );
            }
        }
        
        // Dispatched on every frame while progress stays in this window; with 160 partitions that
        // covers roughly samples 93 to 99.
        if( m_pathProcentage >= 0.58 && m_pathProcentage <= 0.62 )
                {
                        MessageSystem message_system = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            message_system.DispatchMessage( Common.ACTIVATE_FINISH_LINE, this, this );
        }
        
        // CalculateCameraAngle aims the rabbit at the camera point, and the LookAt below re-aims
        // it at m_point. Keeping this order means the camera reads one orientation and the
        // steering reads the other.
        CalculateCameraAngle();
        
        // i is the number of samples to look ahead, using forward speed along the car's own z
        // axis: 30 units/s gives 30/60*8 = 4. A speed of 60 or more caps it at 8, and standing
        // still or reversing floors it at 1.
        float		velocity			= m_activeCar.InverseTransformDirection( m_activeCar.rigidbody.velocity ).z;
        float speedPlusOne = 0.00001f + velocity;
        float speedCurveValue = speedPlusOne / 60f;
        float i = speedCurveValue * 8f;
        if( i > 8f ) { i = 8f; }
        if( i < 1f ){ i = 1f; }
        
        
        // If progress is unchanged, m_point keeps last frame's steering point, as the camera keeps
        // its look-ahead point.
        if( m_pathProcentage != m_oldPathProcentage ) 
        {
            
            //calculate ahead rabbit
                m_point = iTween.PointOnPathMELREMEX( m_path, (m_pathProcentage + m_trackIncrement * i )  );

        }
        
        m_rabbitTransform.LookAt(m_point);
        
        EventManagerJavaScript.BroadcastRabbitRotation(m_rabbitTransform.eulerAngles.y);
        // The dot of the rabbit's forward with the car's right lies in [-1,1]: 0 when the car
        // points at m_point, with the sign showing the side the point lies on.
        m_angleToSteer = Vector3.Dot( m_rabbitTransform.forward, m_activeCar.right );
        EventManagerJavaScript.BroadcastCarRabbitDot(Mathf.Abs(m_angleToSteer));
        EventManagerJavaScript.BroadcastDistanceFromRacingLine(m_distanceBetweenCarAndSteerPoint);
        
        
        tempPow = 0;
        // Line-offset correction: a 1.5 unit offset with the 3 unit buffer gives 0.5³ = 0.125, and
        // 3 units or more caps it at 0.9.
        tempPow = Mathf.Clamp( Mathf.Pow(m_distanceBetweenCarAndSteerPoint / bufferZoneToRacingLine, 3), -0.9f, 0.9f);
        
        
        
        // A car-to-line vector on or against the car's right side adds the correction, and one
        // along it subtracts it, so the correction always points back toward the line.
        if(Vector3.Dot( m_vecCarToSteerPoint, m_activeCar.right ) <= 0 ) {
            m_angleToSteer += tempPow;
        } else {
            m_angleToSteer -=tempPow;
        }
        
        // Moves 90% of the way to the new angle each frame; the factor does not depend on frame
        // time.
        steerValue = Mathf.Lerp(steerValue, m_angleToSteer, 0.9f );
        
        EventManagerJavaScript.BroadcastSetSteer( Mathf.Clamp( steerValue, -0.99f, 0.99f ) );
        
        // Must run last, because both this method and CalculateCameraAngle compare against the
        // previous value.
        m_oldPathProcentage = m_pathProcentage;
    }
    
    void CalculateCameraAngle()
    {
        procToLookAhead = m_pathProcentage + (cameraSeeFarAhead * m_trackIncrement );
        
        // Wraps the look-ahead around the lap, e.g. 0.95 + 10·0.00625 = 1.0125 becomes 0.0125.
        if( procToLookAhead >= 1.0f ){
            procToLookAhead -= 1.0f;
        }
        
        if( m_pathProcentage != m_oldPathProcentage ) 
        {
            
            //calculate ahead rabbit
        
            m_cameraPoint = iTween.PointOnPathMELREMEX( m_path, procToLookAhead );
        }
        m_rabbitTransform.LookAt(m_cameraPoint);
        
         // Eases toward the new dot by smoothCamAng·deltaTime per frame, about 5/60 ≈ 0.083 of the
         // gap at 60 fps.
         sAngToLook = Mathf.Lerp( sAngToLook, Vector3.Dot( m_rabbitTransform.forward, m_activeCar.right), smoothCamAng * Time.deltaTime);
        
        EventManagerJavaScript.BroadcastSetCameraTurnAngle( sAngToLook * amountToTurnCameraInCorner * 5 );
    }
    
    /// <summary>
    /// Returns the perpendicular distance: a point 4 units off the line gives 4.
    /// If both points coincide, 0/0 gives NaN. Writes into the shared fields u and pq.
    /// </summary>
    public float ShortestDistancePointToLine3D(Vector3 point1OnTheLine, Vector3 point2OnTheLine, Vector3 point)
    {
        u.x = point2OnTheLine.x - point1OnTheLine.x;
        u.y = point2OnTheLine.y - point1OnTheLine.y;
        u.z = point2OnTheLine.z - point1OnTheLine.z;
        
        pq.x = point.x - point1OnTheLine.x;
        pq.y = point.y - point1OnTheLine.y;
        pq.z = point.z - point1OnTheLine.z;
        
        // The cross product's magnitude is |pq|·|u|·sinθ, so dividing by |u| leaves the height of
        // pq above the line.
        return  Vector3.Magnitude(Vector3.Cross(pq,u)) / Vector3.Magnitude(u);
        
    }
    
    private float GetClosestProcentageToTheCar()
    {
        retProc = 0;
        // Progress 0.5 with 160 partitions rounds to 80 and is decremented to 79, so samples 78,
        // 79 and 80 are compared.
        tempI = Mathf.RoundToInt(m_pathProcentage * trackPartition);
		tempI--;
        if( tempI < 0 ){
            tempI = 0;
        }
        
        if( tempI >= trackPartition ){
            tempI = 0;
        }

        smallestValue = 0;
        secondSmallestValue = 0;
        carPosition = m_activeCar.position;
        carPosition.y = 0;
        pathProcentage = m_path[tempI];
        pathProcentage.y = 0;

        // Compares squared horizontal distances with y zeroed, which rank the same way as true
        // distances.
        dist = Mathf.Abs( Vector3.SqrMagnitude(pathProcentage - carPosition));
        
        tempIPlusOne = tempI + 1;
        if( tempIPlusOne > (trackPartition -1)){
            tempIPlusOne = 0;
        }
        
        pathProcentagePlusOne = m_path[tempIPlusOne];
        pathProcentagePlusOne.y = 0;

        dist1 = Mathf.Abs( Vector3.SqrMagnitude( pathProcentagePlusOne  - carPosition));
        
        tempIMinusOne = tempI - 1;
        if( tempIMinusOne < 0 ){
            tempIMinusOne = trackPartition - 1;
        }
        
        pathProcentageMinusOne = m_path[tempIMinusOne];
        pathProcentageMinusOne.y = 0;

        dist2 = Mathf.Abs( Vector3.SqrMagnitude( pathProcentageMinusOne  - carPosition));

        // The three checks run in turn and a later match overwrites an earlier one, so the current
        // sample wins any tie. The result moves progress by at most one step from its current
        // value, not from the index searched.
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
        
        // The vector runs from the nearest sample to the car; its sign only matters against the
        // car's right axis in Update.
        m_vecCarToSteerPoint = carPosition - pathSmallesValue;//calc the distance vector from the car to the point
        m_distanceBetweenCarAndSteerPoint = ShortestDistancePointToLine3D( pathSmallesValue, pathSecondSmallesValue, carPosition );
        
        // Leaving the lap in either direction snaps to 0, e.g. stepping back from 0 would give
        // -0.00625.
        if( retProc >= 1f || retProc <  0f ){
            retProc = 0.0f;
        }
        return retProc;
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
            // Samples at i/trackPartition, so 1.0 is never sampled; the last sample sits at
            // (trackPartition-1)/trackPartition.
            float newProc = (float)i / (float)trackPartition;
            m_path[i] = iTween.PointOnPathMELREMEX( iTweenPath.GetPath( m_activePathName ), newProc );
            if( racingLine == true )
            {
                m_lineRenderer.SetPosition( i, m_path[i] );
            }
        }
        
        // Puts the rabbit on the path and sets the steering point and camera point from the
        // current progress before the first Update.
        EventManagerJavaScript.BroadcastPathSet( m_path );
        // Places the rabbit, aims it one sample ahead and sets the camera's look-ahead point before
        // the first Update.
        iTween.PutOnPathMELREMEX( m_rabbit, m_path, m_pathProcentage );
        m_point = iTween.PointOnPathMELREMEX( m_path, ( m_pathProcentage + m_trackIncrement) );
        m_cameraPoint = iTween.PointOnPathMELREMEX( m_path, ( m_pathProcentage + cameraSeeFarAhead * m_trackIncrement) );
    }
    
    void ResetRabbitToCar( Vector3 position, Quaternion rotation )
    {
        //find the closest position on the track
        float dist = 100000f;
        // Linear scan over all samples. With <=, the last of several equal distances wins, and if
        // every sample is more than √100000 ≈ 316 units away the index stays 0.
        int index = 0;
        
        Vector3 carPosition = position;
        carPosition.y = 0;
        
        for( int i = 0; i < m_path.Length; i++ ){
            Vector3 pathProcentage2 = m_path[i];
            pathProcentage2.y = 0;
            float d = Mathf.Abs( Vector3.SqrMagnitude(pathProcentage2 - carPosition));
            if( d <= dist ){
                dist = d;
                index = i;
            }
        }
        
        // Progress becomes a multiple of the sample step, e.g. index 40 of 160 gives 0.25.
        float closestPoint = (float)index / (float)trackPartition;
        
        iTween.PutOnPathMELREMEX( m_rabbit, m_path, closestPoint );
        m_pathProcentage = closestPoint;
    }
    
    void ResetCarToStart()
    {
        // Puts the rabbit back at the start of the lap with progress 0.
        iTween.PutOnPathMELREMEX( m_rabbit, m_path, 0f );
        m_pathProcentage = 0f;
    }
}
