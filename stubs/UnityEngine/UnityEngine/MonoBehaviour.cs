// Stand-in for UnityEngine.MonoBehaviour (coroutines; the life-cycle messages are called by
// UnityEngine.StandIn.Runtime) and the yield instructions: Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, CustomYieldInstruction.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			for (System.Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
					int it_Count = m.GetParameters().Length;
					if (it_Count > 1 || (it_Count == 0 && value != null)) continue;
					IEnumerator e = (IEnumerator)Runtime.Invoke(this, m, it_Count == 0 ? null : new object[] { value });
					return e == null ? null : Runtime.StartCoroutine(this, e, methodName);
				}
			Runtime.Out.WriteLine("[error] Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame, stage;
		internal double until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always done at once in this stub; Unity reports the operation's real progress.
		/// </summary>
		public virtual bool isDone { get { return true; } }
		protected internal virtual void WaitForCompletion() { }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	// Unscaled: the player's clock advances 1/30 s of real time per frame as well.
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double db_Until;
		public WaitForSecondsRealtime(float time) { db_Until = Time.db_Real + time - 1e-6; }
		public override bool keepWaiting { get { return Time.db_Real < db_Until; } }
	}
}
