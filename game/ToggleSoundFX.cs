/*
 * Starts or stops this object's audio whenever EventManagerJavaScript raises onSoundFX, while
 * enabled.
 */
using UnityEngine;

public class ToggleSoundFX : MonoBehaviour {
	
	void OnEnable () {
		EventManagerJavaScript.onSoundFX += OnsoundFX;
	}
	
	void OnDisable () {
		EventManagerJavaScript.onSoundFX -= OnsoundFX;
	}

	private void OnsoundFX(bool inEnabled)
	{
		if(inEnabled){
			audio.Play();
		}
		else{
			audio.Stop();
		}
	}

}
