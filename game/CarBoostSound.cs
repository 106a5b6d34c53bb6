using UnityEngine;
using BrakeToWinModel;

public class CarBoostSound : MonoBehaviour {
	
	public AudioSource			boostSound;             // boost noise to play     

	// register sfx on boost
	void OnEnable() {

        EventManagerJavaScript.onBoost   			+= OnBoost;
	}



    void OnDisable() {

        EventManagerJavaScript.onBoost				-= OnBoost;
    }



    // play or stop the boost noise based on its state
	void OnBoost(bool boostValue) {
		// No state is kept here. The isPlaying checks stop repeated boost events from restarting
		// or re-stopping the sound.
		if (boostValue && !boostSound.isPlaying) {
				boostSound.Play();
		}

        if (!boostValue && boostSound.isPlaying) {
				boostSound.Stop();
		}
	}
}
