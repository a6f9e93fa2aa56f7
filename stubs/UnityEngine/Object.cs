// Stand-in for the Unity engine (not Unity itself): the object model, components, messages and
// coroutines, with only the members that src/ and player/ call. Host.cs drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Object's operators and Equals match Unity's rule that a destroyed object compares equal to
	/// null and converts to false.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal bool Alive { get { return !destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj) Host.destroyQueue.Add((obj, Time.time + t));
		}

		public static Object FindObjectOfType(Type type)
		{
			return Host.SceneComponents().FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Host.SceneComponents().Where(c => type.IsInstanceOfType(c)).ToArray();
			Array array = Array.CreateInstance(type, found.Length);
			Array.Copy(found, array, found.Length);
			return (Object[])array;
		}

		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal readonly long order = Host.NextOrder();
		string objectTag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return objectTag; } set { objectTag = value; } }
		public bool CompareTag(string t) { return objectTag == t; }

		internal bool InScene { get { return !destroyed && !isPrefab; } }

		public bool active
		{
			get { return activeSelf; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			if (!InScene) return;
			foreach (var c in components.ToArray())
			{
				if (value) Host.Activate(c);
				else
				{
					if (c is Behaviour b && b.enabled && c.awoken) Host.Call(c, "OnDisable");
					if (c is MonoBehaviour m) Host.StopCoroutines(m, null);
				}
			}
		}

		public void SetActiveRecursively(bool value)
		{
			SetActive(value);
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(value);
		}

		internal Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			var c = Attach((Component)Activator.CreateInstance(type, true));
			if (InScene && Host.running && activeSelf) Host.Activate(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c.Alive); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			return Host.objects.FirstOrDefault(g => g.InScene && g.activeSelf && g.tag == tag);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public void SendMessage(string methodName) { Host.Send(this, methodName, null, false, true); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, value, true, true); }
		public void BroadcastMessage(string methodName) { Host.Broadcast(this, methodName, null, false); }
		public void BroadcastMessage(string methodName, object value) { Host.Broadcast(this, methodName, value, true); }

		/// <summary>
		/// The body is empty, so nothing is sampled; Unity poses the object as the clip stands at
		/// the given time.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) { }

		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started;
		internal readonly long order = Host.NextOrder();

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) { return owner.CompareTag(t); }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { owner.BroadcastMessage(methodName, value); }

		public GUIText guiText { get { return owner.guiText; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Light light { get { return owner.light; } }
		public AudioSource audio { get { return owner.audio; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }
		public Animation animation { get { return owner.animation; } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (owner != null && owner.InScene && owner.activeSelf && awoken)
					Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Host.FindMethod(GetType(), methodName, value, value != null);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object result = method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null);
			return Host.StartCoroutine(this, (IEnumerator)result, methodName);
		}

		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.time + time }); }
		public bool IsInvoking(string methodName) { return Host.invokes.Any(i => i.owner == this && i.method == methodName); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal long lastFrame;
		internal float resumeAt;
		internal Coroutine waitingFor;
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		/// <summary>
		/// The world position adds the parent's position and its scaled local offset but leaves out
		/// the parent's rotation, both when read and when set; Unity applies that rotation too.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPosition = new Vector3(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0, s.z != 0 ? d.z / s.z : 0);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			// Setting the world rotation stores it as the local rotation and ignores any parent;
			// Unity first converts it into the parent's space.
			set { localRotation = value; }
		}

		/// <summary>
		/// Forward and up are fixed world axes here; Unity turns both by the transform's rotation.
		/// </summary>
		public Vector3 forward { get { return Vector3.forward; } }
		public Vector3 up { get { return Vector3.up; } }

		public int childCount { get { return children.Count; } }

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.Alive && c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return children.Where(c => c.Alive).ToList().GetEnumerator(); }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		/// <summary>
		/// The direction comes back unchanged; Unity rotates it from local into world space.
		/// </summary>
		public Vector3 TransformDirection(Vector3 direction) { return direction; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored, so nothing extra is added; Unity adds the required component along
		/// with the one that asks for it.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}
}
