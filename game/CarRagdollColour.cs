/*
 * Copies the main car body's material colour onto carBody once, at Start.
 */
using UnityEngine;

public class CarRagdollColour : MonoBehaviour 
{
	public Transform carBody;
	public Transform mainCarBody;

	void Start () 
	{
		Color color = mainCarBody.renderer.material.color;
		carBody.renderer.material.color = color;
	}
	
}
