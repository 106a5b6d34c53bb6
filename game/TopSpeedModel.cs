/// <summary>
/// Plain holder of a single maximum speed value.
/// </summary>
public class TopSpeedModel {

	public float maximumSpeed;
}
