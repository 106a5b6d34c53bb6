using UnityEngine;

// This is a static class meaning that you don't need to apply this class to a gameObject in the
// scene.  Instead you can simply reference this class directly without doing a lookup.  This ensure all 
// classes that wish to access the nitro value will be refering to the same nitro value.

public static class RandomBoostGenerator {
	
	private static float    m_randomBoostX;
	private static float    m_randomBoostY;
	private static int      m_numberOfXBoost    = 2;
	private static int      m_numberOfYBoost    = 2;
	
	
	/// <summary>
	/// Three calls in a row get the same X, then a new value is drawn. The counter starts at 2, so
	/// the first call draws. For example, calls 1 to 3 share a value and call 4 draws again.
	/// </summary>
	public static float GetrandomBoostX() {
		if (m_numberOfXBoost == 2)
			GenerateRandomNumberX();
		++m_numberOfXBoost;
		return m_randomBoostX;
	}


    // keep within the limits so we are always in the car
	private static void GenerateRandomNumberX() {
		m_randomBoostX = Random.Range(0.2f, 0.6f);
		m_numberOfXBoost = -1;
	}



	/// <summary>
	/// Works the same way as X: one Y value is shared by every three calls.
	/// </summary>
	public static float GetrandomBoostY() {
		if (m_numberOfYBoost == 2)
			GenerateRandomNumberY();
		++m_numberOfYBoost;
		return m_randomBoostY;
	}


    // keep within the limits so we are always in the car
	private static void GenerateRandomNumberY() {
		m_randomBoostY = Random.Range(0.1f, 0.5f);
		m_numberOfYBoost = -1;
	}
}
