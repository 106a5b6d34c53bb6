using UnityEngine;

/// <summary>
/// Has no behaviour. Attaching it adds no logic.
/// </summary>
public class CameraExplosion : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
