/*
 * Same frame-by-frame countdown, on a Transform. A time of zero or less skips the loop and calls
 * onComplete on the first step without waiting a frame.
 */
using System.Collections;
using UnityEngine;

namespace MELREMEX 
{
	public static class TransformExtensions 
	{
		public static IEnumerator CountDownFrom (this Transform theTransform, float timeToCountDownFrom, System.Action onComplete)
	    {
	    	float tempTimer = timeToCountDownFrom;
	    	
	        while(tempTimer > 0)
	        {
	        	tempTimer -= Time.deltaTime;
	        	yield return null;
	        }
	        if(onComplete != null)
	        {
	            onComplete();
	        }
	    }
	}
}
