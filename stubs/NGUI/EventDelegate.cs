// Stand-in for the NGUI UI toolkit: EventDelegate, a callback that is either a C# delegate or a method named
// on a target MonoBehaviour (found by reflection, with parameters), kept in lists that buttons, toggles and
// tweens execute.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public object value;
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;
	MethodInfo mMethod;

	/// <summary>A one-shot delegate is removed from its list after it has run once.</summary>
	public bool oneShot;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		Set(call);
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCallback = null; Unbind(); }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCallback = null; Unbind(); }
	}

	/// <summary>The arguments passed to the named method, one per method parameter.</summary>
	public Parameter[] parameters
	{
		get
		{
			Bind();
			return mParameters;
		}
	}

	public void Set(Callback call)
	{
		Clear();
		mCallback = call;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mCallback = null;
		Unbind();
	}

	void Unbind()
	{
		mMethod = null;
		mParameters = null;
	}

	void Bind()
	{
		if (mMethod != null || ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName))
			return;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == mMethodName)
				{
					mMethod = m;
					break;
				}
			}
		}
		if (mMethod == null)
			return;
		int count = mMethod.GetParameters().Length;
		if (mParameters != null && mParameters.Length == count)
			return;
		mParameters = new Parameter[count];
		for (int i = 0; i < count; i++)
			mParameters[i] = new Parameter();
	}

	/// <summary>Calls the delegate or the named method. Returns false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
			return false;
		Bind();
		if (mMethod == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
			return false;
		}
		ParameterInfo[] pis = mMethod.GetParameters();
		object[] args = new object[pis.Length];
		for (int i = 0; i < pis.Length; i++)
			args[i] = Convert(mParameters[i].value, pis[i].ParameterType);
		try
		{
			mMethod.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static object Convert(object value, Type type)
	{
		if (value == null)
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsInstanceOfType(value))
			return value;
		if (type.IsEnum)
			return Enum.ToObject(type, value);
		return System.Convert.ChangeType(value, type);
	}

	/// <summary>Runs every delegate of the list in order, dropping the one-shot ones after they ran.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del == null)
				continue;
			del.Execute();
			// The callee may have changed the list.
			if (i >= list.Count || list[i] != del)
				continue;
			if (del.oneShot)
			{
				list.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>Adds a callback to the list unless it is already there.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return null;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.mCallback != null && del.mCallback.Equals(callback))
				return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}
