/// <summary>
/// Plain holder of the front and back brake forces.
/// </summary>
public class BrakeModel {

	public float brakeForceFront;
	public float brakeForceBack;
}
