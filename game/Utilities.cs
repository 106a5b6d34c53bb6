using UnityEngine;

public class Utilities
{
	public Utilities ()
	{
	}
	
	public static long FloatToLong (float floatValue)
	{
		//multiply out by 100 to preserve decimal (count in cents)
		float tempVal = floatValue * 100f;
		// The cast truncates toward zero: 12.349 gives 1234, which comes back as 12.34.
		return (long)tempVal;
	}
	
	public static float LongToFloat (long longValue)
	{
		return ((float)longValue) * 0.01f;
	}
}
