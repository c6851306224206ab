// Stand-in for Unity's GameObject: name, tag, layer, active state, components, Find by name or
// "A/B/C" path (active objects only), SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool asset;
		internal int sceneHandle;
		Transform _transform;

		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			this.components.Add(_transform);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get
			{
				// A destroyed object reads as inactive here; Unity throws
				// MissingReferenceException when it is accessed.
				if (asset || destroyed) return false;
				for (Transform t = _transform; t != null; t = t.parent)
					if (!t.go.activeSelfField) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			Engine.ChangeActive(this, () => activeSelfField = value);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy)
			{
				Engine.Awaken(mb);
				if (mb.enabled && !mb.destroyed) { Engine.Call(mb, "OnEnable"); Engine.QueueStart(mb); }
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) r.Add((T)(object)c);
			return r.ToArray();
		}
		public Component GetComponentInChildren(Type type)
		{
			foreach (GameObject g in Engine.Subtree(this))
				if (g.activeInHierarchy) { Component c = g.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options); }
		public static GameObject Find(string name) { return Engine.Find(name); }
	}
}
