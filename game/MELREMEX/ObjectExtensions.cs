/*
 * Coroutine that yields one frame at a time, subtracting Time.deltaTime, until the given seconds
 * have passed, then calls onComplete if it is set. It must be run with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace MELREMEX
{
	public static class ObjectExtensions 
	{
		public static IEnumerator CountDownFrom (this GameObject theObj, float timeToCountDownFrom, System.Action onComplete)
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
