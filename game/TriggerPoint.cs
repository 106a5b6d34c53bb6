/*
 * Trigger enter handler with an empty body.
 */
using UnityEngine;

public class TriggerPoint : MonoBehaviour {

	private void OnTriggerEnter(Collider other)
	{
	}
}
