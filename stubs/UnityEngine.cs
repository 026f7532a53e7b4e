// Stand-in of the Unity engine: a plain scene of live GameObjects with only the members that the project calls,
// so that the editor scripts can run without the engine. No rendering, no physics beyond box raycasts.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		// A destroyed or missing object tests false.
		public static implicit operator bool (Object obj) {
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		// Kept as reference equality, so that comparing two objects never goes through the bool conversion.
		public static bool operator == (Object a, Object b) {
			return ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !ReferenceEquals(a, b);
		}

		public override bool Equals (object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode () {
			return base.GetHashCode();
		}

		// The live objects of the scene that are of the given type, in an array of that type.
		public static Object[] FindObjectsOfType (Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject obj in GameObject.scene) {
				if (type.IsInstanceOfType(obj)) {
					found.Add(obj);
				}
				foreach (Component component in obj.components) {
					if (type.IsInstanceOfType(component)) {
						found.Add(component);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		// Takes a GameObject and its children out of the scene, or a component off its GameObject.
		public static void DestroyImmediate (Object obj, bool allowDestroyingAssets) {
			obj.destroyed = true;
			if (obj is Component component) {
				component.gameObject.components.Remove(component);
				return;
			}
			GameObject gameObject = (GameObject)obj;
			GameObject.scene.Remove(gameObject);
			gameObject.transform.parent = null;
			foreach (Transform child in gameObject.transform.children.ToArray()) {
				DestroyImmediate(child.gameObject, allowDestroyingAssets);
			}
		}

		// Puts a copy of a GameObject (its tag and components) into the scene, at the given position and rotation.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.tag = source.tag;
			foreach (Component component in source.components) {
				if (!(component is Transform)) {
					Component copied = (Component)component.MemberwiseClone();
					copied.gameObject = copy;
					copy.components.Add(copied);
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject () : this("New Game Object") {
		}

		public GameObject (string name) : this(name, true) {
		}

		// An asset, such as a loaded prefab, lives outside the scene.
		internal GameObject (string name, bool inScene) {
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) {
				scene.Add(this);
			}
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			return (T)GetComponent(typeof(T));
		}

		// The first component of the type, or null where there is none.
		public Component GetComponent (Type type) {
			return components.Find(type.IsInstanceOfType);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent (Type type) {
			return gameObject.GetComponent(type);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		// World position and rotation; a parent does not move its children here.
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
			}
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Material : Object
	{
	}

	// Holds one material, so material and sharedMaterial are the same.
	public class Renderer : Component
	{
		public Material material;

		public Material sharedMaterial {
			get { return material; }
			set { material = value; }
		}
	}

	public abstract class Collider : Component
	{
		public abstract Bounds bounds { get; }
	}

	// An axis-aligned box around its transform's position.
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);

		public override Bounds bounds {
			get { return new Bounds(transform.position + center, size); }
		}
	}

	public struct Bounds
	{
		public Vector3 min;
		public Vector3 max;

		public Bounds (Vector3 center, Vector3 size) {
			min = center - size * 0.5f;
			max = center + size * 0.5f;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform {
			get { return collider.transform; }
		}
	}

	public static class Physics
	{
		// A hit for each collider in the scene whose box the segment from origin along direction, maxDistance long, meets.
		public static RaycastHit[] RaycastAll (Vector3 origin, Vector3 direction, float maxDistance) {
			List<RaycastHit> hits = new List<RaycastHit>();
			direction = direction.normalized;
			float[] start = {origin.x, origin.y, origin.z};
			float[] step = {direction.x, direction.y, direction.z};
			foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider))) {
				Bounds box = collider.bounds;
				float[] min = {box.min.x, box.min.y, box.min.z};
				float[] max = {box.max.x, box.max.y, box.max.z};
				// Clip the segment to the box one axis at a time.
				float near = 0.0f;
				float far = maxDistance;
				for (int axis = 0; axis < 3 && near <= far; axis++) {
					if (step[axis] == 0.0f) {
						if (start[axis] < min[axis] || start[axis] > max[axis]) {
							far = -1.0f;
						}
					} else {
						float a = (min[axis] - start[axis]) / step[axis];
						float b = (max[axis] - start[axis]) / step[axis];
						near = Math.Max(near, Math.Min(a, b));
						far = Math.Min(far, Math.Max(a, b));
					}
				}
				if (near <= far) {
					hits.Add(new RaycastHit { collider = collider });
				}
			}
			return hits.ToArray();
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0.0f, 0.0f, 0.0f);
		public static readonly Vector3 up = new Vector3(0.0f, 1.0f, 0.0f);
		public static readonly Vector3 down = new Vector3(0.0f, -1.0f, 0.0f);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		// The same direction, one long.
		public Vector3 normalized {
			get { return this * (1.0f / Mathf.Sqrt(x * x + y * y + z * z)); }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString () {
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static readonly Quaternion identity = new Quaternion { w = 1.0f };

		// A turn of angle degrees about axis.
		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			float half = angle * Mathf.PI / 360.0f;
			Vector3 unit = axis.normalized * Mathf.Sin(half);
			return new Quaternion { x = unit.x, y = unit.y, z = unit.z, w = Mathf.Cos(half) };
		}

		// Degrees from 0 to 360 about x, y and z, for a turn made as z, then x, then y.
		public Vector3 eulerAngles {
			get {
				float aboutX = (float)Math.Asin(Math.Clamp(2.0f * (w * x - y * z), -1.0f, 1.0f));
				float aboutY = (float)Math.Atan2(2.0f * (w * y + x * z), 1.0f - 2.0f * (x * x + y * y));
				float aboutZ = (float)Math.Atan2(2.0f * (w * z + x * y), 1.0f - 2.0f * (x * x + z * z));
				return new Vector3(Degrees(aboutX), Degrees(aboutY), Degrees(aboutZ));
			}
		}

		private static float Degrees (float radians) {
			return ((float)Math.Round(radians * 180.0f / Mathf.PI, 3) + 360.0f) % 360.0f;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Sqrt (float f) {
			return (float)Math.Sqrt(f);
		}

		public static float Sin (float f) {
			return (float)Math.Sin(f);
		}

		public static float Cos (float f) {
			return (float)Math.Cos(f);
		}

		// 1 for zero and above, -1 below.
		public static float Sign (float f) {
			return f >= 0.0f ? 1.0f : -1.0f;
		}
	}

	public static class Debug
	{
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
