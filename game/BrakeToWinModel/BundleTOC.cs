/*
 * ScriptableObject holding the asset names that a downloaded bundle lists for preloading.
 */
namespace BrakeToWinModel
{
	public class BundleTOC : UnityEngine.ScriptableObject
	{
		public BundleTOC()
		{
		}

		public string[] TOC;
	}
}
