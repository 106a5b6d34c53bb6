/*
 * Saves an upscaled, timestamped PNG under the data path's screenshots folder each time L is
 * pressed.
 */
using UnityEngine;

public class HiResScreenShotV2 : MonoBehaviour {
	public int resolution = 3;
	
	/// <summary>
	/// Names resolve to the second, so two captures within one second get the same path.
	/// </summary>
	public static string ScreenShotName() {
		return string.Format("{0}/screenshots/screen_{1}.png", 
		                     Application.dataPath, 
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	
	void LateUpdate() {
		if (Input.GetKeyDown(KeyCode.L))
		{
			// Resolution multiplies each side: with 3, a 1920x1080 screen saves as 5760x3240.
			string fileName = ScreenShotName();
			Application.CaptureScreenshot(fileName, resolution);
			Debug.LogWarning("Screenshot saved: " + fileName);
		}
	}
}
