/// <summary>
/// Holds the token sent while the car explodes. The payload is a bool: true mutes the car sounds,
/// false turns them back on.
/// </summary>
public class CarExplosion {

	public static string CAR_EXPLODING = "carExploding";
}
