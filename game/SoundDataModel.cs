/*
 * Serializable pairing of an audio clip with its sound type.
 */
using UnityEngine;

[System.Serializable]
public class SoundDataModel {

	public AudioClip audioClip;
	public SoundManagerContainer.SoundType typeOfClip;

}
