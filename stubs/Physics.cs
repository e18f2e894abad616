// Stand-in for Unity's camera, input and physics: orthographic and perspective projection, input the host sets,
// box colliders, raycasts, and rigidbodies that fall, land (OnCollisionEnter), sleep and fall again.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		// The scene's camera on "Main Camera", else its first camera.
		public static Camera main {
			// Unity instead returns the first enabled camera tagged MainCamera, or null when none
			// has that tag; it does not look at the name.
			get {
				Camera[] all = Object.FindObjectsOfType<Camera>();
				return all.FirstOrDefault(c => c.name == "Main Camera") ?? all.FirstOrDefault();
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		Vector2 HalfSize(float depth) {
			float h = orthographic ? orthographicSize : depth * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = HalfSize(v.z);
			return new Vector3(v.x / h.x / 2 + 0.5f, v.y / h.y / 2 + 0.5f, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) {
			Vector2 h = HalfSize(p.z);
			return transform.position + transform.rotation * new Vector3((p.x - 0.5f) * 2 * h.x, (p.y - 0.5f) * 2 * h.y, p.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 v = ScreenToViewportPoint(p);
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, 0)), transform.rotation * Vector3.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - transform.position);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum KeyCode { None, Escape, Home, Menu, F, LeftShift }

	// The host sets the mouse, buttons, keys and touches; "down" and "up" last one frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static bool multiTouchEnabled;
		static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static bool GetMouseButton(int b) { return held[b]; }
		public static bool GetMouseButtonDown(int b) { return down[b]; }
		public static bool GetMouseButtonUp(int b) { return up[b]; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }

		public static void SetMouseButton(int b, bool pressed) {
			if (pressed && !held[b]) down[b] = true;
			if (!pressed && held[b]) up[b] = true;
			held[b] = pressed;
		}
		public static void SetKey(KeyCode k, bool pressed) {
			if (pressed && keys.Add(k)) keysDown.Add(k);
			if (!pressed && keys.Remove(k)) keysUp.Add(k);
		}
		internal static void EndFrame() {
			down = new bool[3];
			up = new bool[3];
			keysDown.Clear();
			keysUp.Clear();
		}
		internal static void Clear() {
			EndFrame();
			held = new bool[3];
			keys.Clear();
			touches = new Touch[0];
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		internal Vector3 Min { get { return transform.position + center - Vector3.Scale(transform.lossyScale, size) / 2; } }
		internal Vector3 Max { get { return transform.position + center + Vector3.Scale(transform.lossyScale, size) / 2; } }
	}

	public class BoxCollider : Collider {}

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;
		/// <summary>
		/// Starts asleep, so a body placed already resting on its support never gets
		/// OnCollisionEnter here; Unity's rigidbodies start awake.
		/// </summary>
		internal bool sleeping = true;

		public bool IsSleeping() { return sleeping; }
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics {
		/// <summary>
		/// A fixed float for the y axis only, whereas Unity's Physics.gravity is a settable Vector3
		/// that defaults to (0, -9.81, 0).
		/// </summary>
		public const float gravity = -9.81f;
		const float EPS = 1e-3f;

		static IEnumerable<Collider> Colliders() {
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
			return Raycast(ray.origin, ray.direction, out hit, distance);
		}

		// The nearest box the ray enters within the distance; a box holding the origin is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) {
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Colliders()) {
				Vector3 min = c.Min, max = c.Max;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int a = 0; a < 3; a++) {
					float o = a == 0 ? origin.x : a == 1 ? origin.y : origin.z;
					float v = a == 0 ? d.x : a == 1 ? d.y : d.z;
					float lo = a == 0 ? min.x : a == 1 ? min.y : min.z;
					float hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
					if (Math.Abs(v) < 1e-6f) {
						if (o < lo || hi < o) { exit = float.NegativeInfinity; break; }
						continue;
					}
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= 0 || exit < enter || best < enter) continue;
				best = enter;
				hit.collider = c;
				hit.point = origin + d * enter;
			}
			return hit.collider != null;
		}

		static bool Overlap(Collider a, Collider b) {
			return a.Min.x + EPS < b.Max.x && b.Min.x + EPS < a.Max.x && a.Min.z + EPS < b.Max.z && b.Min.z + EPS < a.Max.z;
		}

		// Bodies fall under gravity onto the box below, land with OnCollisionEnter to both, and sleep while resting.
		internal static void Step() {
			List<Collider> all = Colliders().ToList();
			foreach (Collider me in all.Where(c => c.attachedRigidbody != null && !c.attachedRigidbody.isKinematic).OrderBy(c => c.Min.y)) {
				Rigidbody body = me.attachedRigidbody;
				float bottom = me.Min.y;
				Collider support = null;
				foreach (Collider other in all) {
					if (other == me || !Overlap(me, other) || bottom + EPS < other.Max.y) continue;
					if (support == null || support.Max.y < other.Max.y) support = other;
				}
				bool resting = support != null && (support.attachedRigidbody == null || support.attachedRigidbody.sleeping);
				if (resting && bottom - support.Max.y <= EPS) {
					if (!body.sleeping) Land(me, support);
					continue;
				}
				body.sleeping = false;
				// Only the y velocity is applied: x and z stay in velocity but never move the
				// body, whereas Unity integrates all three axes.
				body.velocity.y += gravity * Time.deltaTime;
				float fall = body.velocity.y * Time.deltaTime;
				if (support != null && bottom + fall <= support.Max.y) {
					// on a falling body it rides along; on a resting one it lands
					fall = support.Max.y - bottom;
					if (!resting) body.velocity = support.attachedRigidbody.velocity;
				}
				me.transform.position += new Vector3(0, fall, 0);
				if (resting && me.Min.y - support.Max.y <= EPS) Land(me, support);
			}
		}

		static void Land(Collider me, Collider other) {
			Rigidbody body = me.attachedRigidbody;
			body.sleeping = true;
			body.velocity = Vector3.zero;
			ContactPoint[] contacts = { new ContactPoint { point = new Vector3(me.transform.position.x, other.Max.y, me.transform.position.z) } };
			foreach (Component c in me.gameObject.components.ToArray()) if (c is MonoBehaviour) Engine.Send(c, "OnCollisionEnter", new Collision { collider = other, contacts = contacts });
			foreach (Component c in other.gameObject.components.ToArray()) if (c is MonoBehaviour) Engine.Send(c, "OnCollisionEnter", new Collision { collider = me, contacts = contacts });
		}
	}
}
