/*
 * Any collision with this object starts a coroutine. Two seconds later it moves the Player-tagged
 * object to the current checkpoint's position and rotation and clears its velocities.
 */
using UnityEngine;
using System.Collections;

public class ResetPlayer : MonoBehaviour {
	
	private void OnCollisionEnter( UnityEngine.Collision other )
    {
			StartCoroutine("resetPlayer");
    }
	
    private System.Collections.IEnumerator resetPlayer() {
        yield return new WaitForSeconds(2);
		
		Transform player = GameObject.FindWithTag("Player").transform;
		player.position = CheckpointManager.CurrentCheckpoint.transform.position;
		player.transform.rotation = CheckpointManager.CurrentCheckpoint.transform.rotation;
		player.rigidbody.velocity = Vector3.zero;
		player.rigidbody.angularVelocity = Vector3.zero;
		
    }
}
