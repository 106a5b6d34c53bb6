/// <summary>
/// Plain holder of minimum down force and slide level.
/// </summary>
public class GripModel {

	public float minimumDownForce;
	public float slideLevel;
}
