using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace BrakeToWinModel
{
	/// <summary>
	/// Runs coroutines outside any MonoBehaviour. The owner calls UpdateAllCoroutines once per
	/// tick. A fiber may yield null (next frame), a float of seconds, another IEnumerator (run as
	/// its own coroutine and waited for) or an IYieldWrapper (waited for until finished).
	/// </summary>
	public class CoroutineScheduler
	{
		CoroutineNode	first = null;
		int				currentFrame;
		float			currentTime;
		bool			updating = false;

		/// <summary>
		/// Runs the fiber at once up to its first yield. Outside an update the clock is read from
		/// Time, so waits count from now.
		/// </summary>
		public CoroutineNode StartCoroutine (IEnumerator fiber)
		{
			if (!updating) {
				currentFrame = Time.frameCount;
				currentTime = Time.time;
			}
			CoroutineNode coroutine = new CoroutineNode (fiber);
			AddCoroutine (coroutine);
			UpdateCoroutine (coroutine);
			return coroutine;
		}

		public void UpdateAllCoroutines (int frame, float time)
		{
			currentFrame = frame;
			currentTime = time;
			updating = true;
			CoroutineNode coroutine = first;
			while (coroutine != null) {
				// Taken before the update, since a finished node leaves the list.
				CoroutineNode listNext = coroutine.listNext;
				if (IsWaitOver (coroutine)) {
					UpdateCoroutine (coroutine);
				}
				coroutine = listNext;
			}
			updating = false;
		}

		bool IsWaitOver (CoroutineNode coroutine)
		{
			if (coroutine.waitForFrame >= 0)
				return currentFrame >= coroutine.waitForFrame;
			if (coroutine.waitForTime >= 0f)
				return currentTime >= coroutine.waitForTime;
			if (coroutine.waitForCoroutine != null)
				return coroutine.waitForCoroutine.finished;
			if (coroutine.waitForUnityObject != null)
				return coroutine.waitForUnityObject.finished;
			return true;
		}

		void UpdateCoroutine (CoroutineNode coroutine)
		{
			coroutine.waitForFrame = -1;
			coroutine.waitForTime = -1f;
			coroutine.waitForCoroutine = null;
			coroutine.waitForUnityObject = null;

			if (!coroutine.fiber.MoveNext ()) {
				coroutine.finished = true;
				RemoveCoroutine (coroutine);
				return;
			}

			object yielded = coroutine.fiber.Current;
			if (yielded is float) {
				coroutine.waitForTime = currentTime + (float)yielded;
			} else if (yielded is IEnumerator) {
				coroutine.waitForCoroutine = StartCoroutine ((IEnumerator)yielded);
			} else if (yielded is IYieldWrapper) {
				coroutine.waitForUnityObject = (IYieldWrapper)yielded;
			} else {
				// null, and anything not listed above, waits for the next frame.
				coroutine.waitForFrame = currentFrame + 1;
			}
		}

		void AddCoroutine (CoroutineNode coroutine)
		{
			if (first != null) {
				coroutine.listNext = first;
				first.listPrevious = coroutine;
			}
			first = coroutine;
		}

		void RemoveCoroutine (CoroutineNode coroutine)
		{
			if (first == coroutine) {
				first = coroutine.listNext;
			} else if (coroutine.listPrevious != null) {
				coroutine.listPrevious.listNext = coroutine.listNext;
			}
			if (coroutine.listNext != null) {
				coroutine.listNext.listPrevious = coroutine.listPrevious;
			}
			coroutine.listPrevious = null;
			coroutine.listNext = null;
		}
	}

	/// <summary>
	/// Something a coroutine can yield and wait on until finished turns true.
	/// </summary>
	public interface IYieldWrapper
	{
		bool finished { get; }
	}

	/// <summary>
	/// Lets a scheduler coroutine wait for an AsyncOperation.
	/// </summary>
	public class UnityASyncOpWrapper : IYieldWrapper
	{
		public UnityASyncOpWrapper (AsyncOperation op)
		{
			asyncOp = op;
		}

		public bool finished {
			get { return asyncOp.isDone; }
		}

		AsyncOperation asyncOp;
	}
}
