/// <summary>
/// Three corner grades, with underlying values 0, 1 and 2 in declaration order.
/// </summary>
public enum DirectionIndication
{
	easyCorner,
	mediumCorner,
	hardCorner
}
