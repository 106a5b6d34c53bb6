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
		long newLongValue = (long)tempVal;
		
		return newLongValue;
	}
	
	public static float LongToFloat (long longValue)
	{
		float floatValue = ((float)longValue) * 0.01f;
		
		return floatValue;
	}
}
