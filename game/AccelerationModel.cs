/// <summary>
/// Plain data holder for a single public engine torque value.
/// </summary>
public class AccelerationModel {

	public float engineTorque;
}
