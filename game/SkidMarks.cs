using UnityEngine;

/// <summary>
/// Keeps the latest skid mark sections in a ring. Each section links back to the section before it
/// from the same wheel, so consecutive sections make one strip; a link of -1 starts a new strip.
/// Once the ring is full the oldest section is overwritten.
/// </summary>
public class SkidMarks : MonoBehaviour
{
	private const int MAX_MARKS = 1024;

	private struct MarkSection
	{
		public Vector3 position;
		public Vector3 normal;
		public float intensity;
		public int lastIndex;
	}

	private MarkSection[] m_sections = new MarkSection[MAX_MARKS];
	private int m_nextIndex = 0;

	/// <summary>
	/// Returns the index of the new section, to be given back as lastIndex for the next section of
	/// the same strip. Intensity is kept between 0 and 1, so any slip above 1 makes a full mark.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		int index = m_nextIndex;
		m_nextIndex = (m_nextIndex + 1) % MAX_MARKS;

		m_sections[index].position = pos;
		m_sections[index].normal = normal;
		m_sections[index].intensity = Mathf.Clamp(intensity, 0.0f, 1.0f);
		m_sections[index].lastIndex = lastIndex;

		return index;
	}
}
