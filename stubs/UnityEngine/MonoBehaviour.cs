// Stand-in for the Unity engine: MonoBehaviour, the base of every script, with coroutines,
// Invoke/InvokeRepeating/CancelInvoke and the message state the engine keeps for it.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;      // Awake has been called
		internal bool _live;        // OnEnable has been called and OnDisable not since
		internal bool _started;     // Start has been called

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallForCoroutine(this, methodName, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		// Stops the coroutines that were started with this method name.
		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, co => co._methodName == methodName);
		}

		// Stops the coroutine that runs this very enumerator.
		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, co => ReferenceEquals(co._routine, routine));
		}

		// Stops the coroutine that StartCoroutine returned.
		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, co => ReferenceEquals(co, routine));
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, co => true);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}
	}
}
