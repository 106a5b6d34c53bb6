/*
 * Static state shared across scripts: current checkpoint, spawn position and rotation.
 */
using UnityEngine;

public class CheckpointManager : MonoBehaviour {
	
	public static GameObject CurrentCheckpoint;
	public static Vector3 spawnLocation;
	public static Quaternion spawnRotation;
}
