// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour:
// the object model and lifecycle the game's scripts run on (see UnityEngine.Host for the player loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";

		/// <summary>A component's name is its object's name, as in Unity.</summary>
		public string name
		{
			get => this is Component c && c.gameObject != null ? c.gameObject.name : objectName;
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
		}
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		/// <summary>
		/// Returns only the name, unlike Unity, which appends the type in parentheses, so a
		/// GameObject named Player prints as Player here.
		/// </summary>
		public override string ToString() => name;

		internal Object ShallowCopy() => (Object)MemberwiseClone();

		public static void Destroy(Object obj) => Host.DestroyNow(obj);
		public static void Destroy(Object obj, float t) => Host.DestroyLater(obj, t);
		public static void DontDestroyOnLoad(Object target) => Host.DontDestroyOnLoad(target);
		public static Object Instantiate(Object original) => Host.Instantiate(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Host.Instantiate(original);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool template;
		internal SceneManagement.Scene sceneOf;
		bool active = true;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Every new GameObject gets a RectTransform as its first component, unlike Unity,
			// which gives a plain Transform to objects that are not UI.
			components.Add(new RectTransform { gameObject = this });
			Host.Register(this);
		}
		internal GameObject(string name, bool noRegister) { this.name = name; }

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		internal void CopyActive(GameObject source) => active = source.active;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public SceneManagement.Scene scene => transform.root.gameObject.sceneOf;

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
			active = value;
			if (parentActive) Host.ActivationChanged(this, value);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (var child in transform.children)
			{
				var found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>
		/// An undefined tag only yields null here, unlike Unity, which throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (var go in Host.Live) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) Host.EnabledChanged(mb, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableSent;
		internal static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public MonoBehaviour() { }

		internal static MethodInfo FindMessage(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out var cached)) return cached;
			MethodInfo found = null;
			for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (m.GetParameters().Length == 0 || name == "OnApplicationPause")) { found = m; break; }
			messages[(type, name)] = found;
			return found;
		}

		internal bool SendMessageNow(string name, params object[] args)
		{
			var m = FindMessage(GetType(), name);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator routine) StartCoroutine(routine);
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time);
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal double resumeAt;
		internal bool stopped, finished;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}
}
