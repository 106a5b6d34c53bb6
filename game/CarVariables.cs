using UnityEngine;

public class CarVariables : MonoBehaviour {
	public float topSpeed;
	public float acceleration;
	public float grip;
	public float brakes;
	public float motorPeakMinimum;
	public float motorPeakMaxMimimum;
	
	public float boostMax;
	
	public float downForceMultiplier;
	public float centreOfMassY;
	
	//max speed of the car
	public float carSpeedMax;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
