// Stand-in for the Unity engine: UnityEvent and UnityAction, lists of listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> cCalls = new List<UnityAction>();

		public void AddListener(UnityAction call) { cCalls.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in cCalls.ToArray()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> cCalls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { cCalls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in cCalls.ToArray()) call(arg0);
		}
	}
}
