/*
 * Node of a doubly linked list of coroutines, holding the enumerator and what it waits on: another
 * node, a yield wrapper, a frame or a time, with -1 as the unset default for frame and time.
 */
using System.Collections.Generic;
using System.Collections;

namespace BrakeToWinModel
{
	public class CoroutineNode
	{
		public CoroutineNode (IEnumerator _fiber)
		{
			fiber = _fiber;
		}
		
		public CoroutineNode	listPrevious;
		public CoroutineNode	listNext;
		public IEnumerator		fiber;
		public bool				finished = false;
		public CoroutineNode	waitForCoroutine;
		public IYieldWrapper	waitForUnityObject;
		public int				waitForFrame = -1;
		public float			waitForTime = -1f;

		
	}

}
