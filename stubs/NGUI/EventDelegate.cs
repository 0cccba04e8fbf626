// Stands in for NGUI's EventDelegate: a handler in a widget's event list (a button's onClick, a
// tween's onFinished, ...), either a method named on a target script, called by reflection with the
// parameters that method asks for, or a plain C# callback.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of a named method: a scene object (obj) or any value (value).</summary>
	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		public System.Type expectedType = typeof(void);
		object mValue;

		public Parameter() { }

		public Parameter(object val)
		{
			value = val;
		}

		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				return obj;
			}
			set
			{
				Object o = value as Object;
				if (o != null) { obj = o; mValue = null; }
				else mValue = value;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCachedCallback;
	MethodInfo mMethod;

	public EventDelegate() { }

	// The callback's script and method answer target and methodName, as a named handler's do; a
	// lambda's target is no script (null). The callback itself is what runs.
	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		mTarget = call?.Target as MonoBehaviour;
		mMethodName = call?.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mMethod = null; mParameters = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mMethod = null; mParameters = null; }
	}

	/// <summary>The arguments of the target method, one slot for each of its parameters.</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = FindMethod();
				ParameterInfo[] pis = m != null ? m.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[pis.Length];
				for (int i = 0; i < pis.Length; ++i)
				{
					mParameters[i] = new Parameter();
					mParameters[i].expectedType = pis[i].ParameterType;
				}
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	MethodInfo FindMethod()
	{
		if (mMethod != null) return mMethod;
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		for (System.Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == mMethodName && !m.IsGenericMethodDefinition) { mMethod = m; break; }
			}
		}
		return mMethod;
	}

	/// <summary>Calls the handler; false if it has nothing to call.</summary>
	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (mTarget == null) return false;
		MethodInfo m = FindMethod();
		if (m == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
			return false;
		}
		ParameterInfo[] pis = m.GetParameters();
		object[] args = null;
		if (pis.Length > 0)
		{
			Parameter[] ps = parameters;
			args = new object[pis.Length];
			for (int i = 0; i < pis.Length; ++i)
			{
				object v = i < ps.Length && ps[i] != null ? ps[i].value : null;
				System.Type want = pis[i].ParameterType;
				// A component given where its game object is wanted, or the other way round.
				if (v is Component && want == typeof(GameObject)) v = ((Component)v).gameObject;
				else if (v is GameObject && typeof(Component).IsAssignableFrom(want)) v = ((GameObject)v).GetComponent(want);
				if (v == null && want.IsValueType) v = System.Activator.CreateInstance(want);
				args[i] = v;
			}
		}
		try
		{
			m.Invoke(m.IsStatic ? null : mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
		return true;
	}

	public override string ToString()
	{
		if (mCachedCallback != null) return mCachedCallback.Method.Name;
		return (mTarget != null ? mTarget.GetType().Name : "null") + "/" + mMethodName;
	}

	/// <summary>Runs every handler in the list; a handler may change the list while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}

	/// <summary>Makes the callback the list's only handler.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.mCachedCallback != null && d.mCachedCallback.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null || list.Contains(ev)) return;
		list.Add(ev);
	}
}
