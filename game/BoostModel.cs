/// <summary>
/// Plain holder of five float limits for torque, speed, downforce and stiffness.
/// </summary>
public class BoostModel {

	public float engineTorqueMax;
	public float maximumSpeedLimit;
	public float minimumDownForceLimit;
	public float stifnessFront;
	public float stifnessBack;
}
