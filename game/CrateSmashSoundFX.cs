/*
 * Plays the attached audio when a Player-tagged object collides with it.
 */
using UnityEngine;

public class CrateSmashSoundFX : MonoBehaviour {

	void  OnCollisionEnter ( Collision collision  ){ 
	    if(collision.transform.tag == "Player")
		    audio.Play();
	}
}
