/*
 * Destroys its game object when the car-finished-exploding event fires or when disabled,
 * unsubscribing from that event first.
 */
using UnityEngine;

public class RagDollBehaviour : MonoBehaviour {

		
		void OnEnable(){
				EventManagerJavaScript.onCarFinishedExploding += OnCarFinishedExploding;
		}

		void OnDisable(){
				KillObject();
		}
		
		
		void OnCarFinishedExploding(){
				KillObject();
		}
		
		void KillObject(){
				EventManagerJavaScript.onCarFinishedExploding -= OnCarFinishedExploding;
				Destroy (gameObject);
		}
}
