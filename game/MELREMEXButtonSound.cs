/*
 * Plays a one-shot sound whose name is the text of the chosen GUI sound type enum value.
 */
using UnityEngine;
using Common = BrakeToWinModel.Common;
using BrakeToWinModel;

public class MELREMEXButtonSound:MonoBehaviour
{
	public Common.GUISoundType soundType;
	
	public void PlayPressedSound()
	{
		SoundManager sm = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		sm.PlaySoundOnce(soundType.ToString());
	}
}
