/*
 * Extension methods that cross-fade to a named clip, either forward from its start or backward
 * from its end, by setting the clip's speed and time first.
 */
using UnityEngine;

public static class AnimationExtensions 
{
	public static void PlayFromBeginning(this Animation anim, string animName, System.Action onComplete = null)
	{
		anim[animName].speed = 1;
        anim[animName].time = 0;
        anim.CrossFade(animName);
        
       	// The callback runs as soon as the fade starts, not when the clip finishes.
       	if(onComplete != null){
            onComplete();
        }
	}
	public static void PlayFromEnd(this Animation anim, string animName, System.Action onComplete = null)
	{
		anim[animName].speed = -1;
        anim[animName].time = anim[animName].length;
        anim.CrossFade(animName);
        
        if(onComplete != null){
            onComplete();
        }
	}

	
}
