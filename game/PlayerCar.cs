using UnityEngine;

/// <summary>
/// The player car's controller values. CarPropertyInjectionBehaviour writes the upgrade stats of
/// the current car here when the car is spawned.
/// </summary>
public class PlayerCar : MonoBehaviour {

	public float maximumSpeed;
	public float engineTorque;
	public float engineTorqueMax;
	public float maximumSpeedLimit;
	public float minimumDownForceLimit;
	public float frontStiffMax;
	public float backStiffMax;
	public float brakeForceFront;
	public float brakeForceBack;
	public float minimumDownForce;
	public float carSlideLevel;
}
