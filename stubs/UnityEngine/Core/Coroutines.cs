// Stand-in for Unity's coroutine types: yield instructions, Coroutine handles and AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float time)
		{
			seconds = time;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation reports done at once in this stub, unlike Unity, whose operations report
		/// done only once their work has finished.
		/// </summary>
		public virtual bool isDone { get { return true; } }

		// The frame loop calls this for an operation a coroutine waits on, so that it completes
		// within one frame of simulated time.
		protected internal virtual void WaitDone()
		{
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal double resumeAt;
		internal int yieldFrame;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			finished = true;
		}

		internal bool Ready(bool endOfFrame)
		{
			switch (waitFor)
			{
				case WaitForEndOfFrame _:
					return endOfFrame;
				case WaitForSeconds w:
					return !endOfFrame && Time.timeExact >= resumeAt;
				case WaitForSecondsRealtime w:
					return !endOfFrame && Time.realtimeExact >= resumeAt;
				case Coroutine c:
					return !endOfFrame && c.finished;
				case AsyncOperation op:
					if (endOfFrame)
						return false;
					if (!op.isDone)
						op.WaitDone();
					return op.isDone;
				default:
					return !endOfFrame && Time.frameCount > yieldFrame;
			}
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			while (!finished && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Engine.LogException(e);
					finished = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitFor = current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds ws)
					resumeAt = Time.timeExact + ws.seconds;
				else if (current is WaitForSecondsRealtime wr)
					resumeAt = Time.realtimeExact + wr.seconds;
				return;
			}
			finished = true;
		}
	}
}
