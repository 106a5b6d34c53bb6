/*
 * Restores the objects in the cactuses array on reset. Awake stores each one's position, rotation
 * and transform in a hashtable. A reset reactivates every inactive one, moves it back to its
 * stored pose, then broadcasts a cactus reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MELREMEX;

public class DestructibleManager : MonoBehaviour {
	
	public GameObject prefabItem;
	
	public GameObject[] cactuses;
	private List<Hashtable> items = new List<Hashtable>();
	
	void OnEnable()
	{
		EventManagerGameGUI.onResetDestructible += OnResetDestructible;
	}
	
	void OnDisable()
	{
	 	EventManagerGameGUI.onResetDestructible -= OnResetDestructible;
	}
	
	// Use this for initialization
	private void Awake () {
		for(int i = 0; i < cactuses.Length; i++)
		{		
			Hashtable ht = new Hashtable(3);
			ht.Add("position", cactuses[i].transform.position);
			ht.Add("rotation", cactuses[i].transform.rotation);
			ht.Add("item", cactuses[i].transform);
			items.Add(ht);
		}
	}
	
	
	private void OnResetDestructible()
	{
		// items is filled in step with cactuses in Awake, so the array must not grow afterwards or
		// items[i] goes out of range.
		for(int i = 0; i< cactuses.Length; i++)
		{
			Hashtable table = items[i];
			Transform trans = (Transform)table["item"];
			if(!trans.gameObject.activeInHierarchy)
			{
				// Set active so that we can do all the crazy coroutine and add force calls.
				cactuses[i].SetActive(true);
				Vector3 tempPos =  (Vector3)table["position"];
				Quaternion tempRot = (Quaternion)table["rotation"];
				cactuses[i].transform.position = tempPos;
				cactuses[i].transform.rotation = tempRot;
			}
		}
		
		EventManagerGameGUI.BroadcastResetCactus();
	}
}
