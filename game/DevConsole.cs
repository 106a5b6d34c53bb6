/*
 * Debug sliders: each Set method reads the slider that fired it, shows the value with two decimals
 * on that slider's child named "Label", and broadcasts it as a car setting.
 */
using UnityEngine;

public class DevConsole : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Init runs a quarter second after Start.
		Invoke("Init",0.25f);
	}
	
	void Init () {
	}
	
	public void SetTopSpeed(){
		// The slider value in 0..1 is scaled by 10, so 0.35 shows as 3.50. SetBoost sends the
		// value unscaled.
		float val = (UIProgressBar.current.value)*10;
		UIProgressBar.current.transform.FindChild("Label").GetComponent<UILabel>().text = "top speed: " + val.ToString("f2");
		EventManagerJavaScript.BroadcastTopSpeedSettings(val);
	}
	
	public void SetAcceleration(){
		float val = (UIProgressBar.current.value)*10;
		UIProgressBar.current.transform.FindChild("Label").GetComponent<UILabel>().text = "accel: " + val.ToString("f2");
		EventManagerJavaScript.BroadcastAccelerationSettings(val);
	}
	public void SetBrakes(){
		float val = (UIProgressBar.current.value)*10;
		UIProgressBar.current.transform.FindChild("Label").GetComponent<UILabel>().text = "brakes: " + val.ToString("f2");
		EventManagerJavaScript.BroadcastBrakeSettings(val);
	}
	public void SetGrip(){
		float val = (UIProgressBar.current.value)*10;
		UIProgressBar.current.transform.FindChild("Label").GetComponent<UILabel>().text = "grip: " + val.ToString("f2");
		EventManagerJavaScript.BroadcastGripSettings(val);
	}
	public void SetBoost(){
		float val = (UIProgressBar.current.value);
		UIProgressBar.current.transform.FindChild("Label").GetComponent<UILabel>().text = "boost: " + val.ToString("f2");
		EventManagerJavaScript.BroadcastBoostSettings(val);
	}
}
