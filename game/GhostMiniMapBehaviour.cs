/*
 * Maps the ghost's recorded samples onto the track path so a minimap can show how far the ghost
 * has gone. When GHOST_GENERATED or GHOST_UPDATED brings a new file name, it takes the ghost list
 * from its GhostMovement owner. It then turns each sample position into a fraction along the path
 * found on the object tagged "path". GetActiveProcentageOnPath reads that table at the owner's
 * m_pace index and adds completed laps. The constructor registers the message handler and Release
 * removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using BrakeToWinModel;

public class GhostMiniMapBehaviour
{
	private RabbitBehaviour m_rabbitPathScript;
	
	private GhostMovement m_ghostMovementScript;
	
	private Vector3[] m_path;
	
	private int m_trackPartition;

	private List<BriteNex.GhostModel> m_ghostList;
	
	private List<float> miniMapGhost;

	private float m_activeProcentageOnPath;

	private int lapNumber;

	private bool isSetLapActive;

	private float step;

	private string oldGhostFileName;

	private float lastPathProcent;

	private bool foundLowestValue;
	private bool foundHigherValue;

	private int numberOfLoops;

	private float samplePathProcent;

	public GhostMiniMapBehaviour(GhostMovement parentScript) {
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		m_ghostMovementScript = parentScript;
	}

	public void Release() {
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}

	void HandleMessagingOnGenericMessage (Message message)
	{
		if (message.token == Common.GHOST_GENERATED) {
			string ghostName = message.message as string;
			if(oldGhostFileName == ghostName) return;
			// The path and partition count are fetched only on the first GHOST_GENERATED. The
			// GHOST_UPDATED branch relies on these, and on miniMapGhost, having been set by then.
			if(m_rabbitPathScript == null){
				m_rabbitPathScript = GameObject.FindGameObjectWithTag("path").GetComponent<RabbitBehaviour>();
				m_path = m_rabbitPathScript.GetPath();
				m_trackPartition = m_rabbitPathScript.GetTrackPartition();
			}
			m_ghostList = m_ghostMovementScript.GetGhostData();
			if(miniMapGhost == null)miniMapGhost = new List<float>();
			oldGhostFileName = ghostName;

			GenerateDataForMiniMap();
			
			MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messageSystem.DispatchMessage (Common.GHOST_PATH_GENERATED, null, null);
		}

		if (message.token == Common.GHOST_UPDATED) {
			string ghostFileName = message.message as string;
			if(oldGhostFileName == ghostFileName) return;

			m_ghostList = m_ghostMovementScript.GetGhostData();
			miniMapGhost.Clear ();
			oldGhostFileName = ghostFileName;
			GenerateDataForMiniMap();
		}

		// A countdown start resets the lap count and progress for the new race.
		if (message.token == CountdownGUI.START_COUNTDOWN) {
			lapNumber = 0;
			m_activeProcentageOnPath = 0;
			isSetLapActive = false;
		}
	}
	
	private void GenerateDataForMiniMap() {
		// step is the path fraction between neighbouring partitions, e.g. 200 partitions give
		// 0.005.
		step = 1f / m_trackPartition;
		for(int i = 0; i < m_ghostList.Count; i++){
			// The first sample is pinned to 0, the start of the path.
			if(i == 0){
				samplePathProcent = 0;
			} else {
				samplePathProcent = GetPathProcentage(new Vector3(m_ghostList[i].GetPositionX(), m_ghostList[i].GetPositionY(), m_ghostList[i].GetPositionZ()));
			}
			miniMapGhost.Add(samplePathProcent);
		}
	}
	
	/// <summary>
	/// Finds the path fraction nearest to point by hill climbing from the previous result. It steps
	/// forward by step while the squared distance keeps falling, wrapping from 1 to 0. If no
	/// forward step improved, it steps backward, wrapping from 0 to 1. Starting at lastPathProcent
	/// keeps each search short, since consecutive samples lie close together along the path.
	/// </summary>
	private float GetPathProcentage(Vector3 point)
	{
		float pathStep = lastPathProcent;
		
		float stepPosition = lastPathProcent;

		foundLowestValue = false;
		foundHigherValue = false;
		// Clamp keeps the lookup on the path when pathStep overshoots 1 after a step, e.g. 0.998 +
		// 0.005.
		Vector3 pathPoint =	iTween.PointOnPath(m_path, Mathf.Clamp(pathStep,0,1));
		float lowest = (pathPoint - point).sqrMagnitude;
		stepPosition = pathStep;
		float newLow;
		while(!foundHigherValue) {
			numberOfLoops++;
			if(pathStep >= 1) {
				pathStep = 0;
			}
			pathStep += step;
			pathPoint =	iTween.PointOnPath(m_path, Mathf.Clamp(pathStep,0,1));
			newLow = (pathPoint - point).sqrMagnitude;
			if(newLow < lowest){
				stepPosition = pathStep;
				lowest = newLow;
				foundLowestValue = true;
			} else {
				foundHigherValue = true;
				pathStep = stepPosition;
			}
		}

		// Runs only when no forward step beat the start, meaning the point lies behind the
		// starting fraction.
		while(!foundLowestValue) {
			numberOfLoops++;
			if(pathStep <= 0) {
				pathStep = 1;
			}
			pathStep -= step;
			pathPoint =	iTween.PointOnPath(m_path, Mathf.Clamp(pathStep,0,1));
			newLow = (pathPoint - point).sqrMagnitude;
			if(newLow < lowest){
				stepPosition = pathStep;
				lowest = newLow;
			} else {
				foundLowestValue = true;
				pathStep = stepPosition;
			}
		}
		lastPathProcent = stepPosition;
		return stepPosition;
	}

	public float GetActiveProcentageOnPath() {
		// Reaching 50–60% of the path arms the flag, and the next time the ghost is within 0–10% a
		// lap is counted. This way lingering near the start cannot count twice.
		if(isSetLapActive && miniMapGhost[m_ghostMovementScript.m_pace] >= 0 && miniMapGhost[m_ghostMovementScript.m_pace] <= 0.1f){
			lapNumber++;
			isSetLapActive = false;
		}
		if(miniMapGhost[m_ghostMovementScript.m_pace] >= 0.5f && miniMapGhost[m_ghostMovementScript.m_pace] <= 0.6f){
			isSetLapActive = true;
		}
		// Fraction and laps are each scaled by 0.3333, so three laps span 0 to about 1, e.g. lap 1
		// at 0.5 gives 0.5*0.3333 + 0.3333 ≈ 0.5.
		m_activeProcentageOnPath = (miniMapGhost[m_ghostMovementScript.m_pace] * 0.3333f) + (lapNumber * 0.3333f);
		return m_activeProcentageOnPath;
	}

}
