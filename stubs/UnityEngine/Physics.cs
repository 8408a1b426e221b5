// Stand-in for Unity's engine (UnityEngine): simple point-body physics, box colliders, raycasts and cameras.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		/// <summary>
		/// angularVelocity is stored but never applied, and there is no mass or drag; Unity rotates
		/// the body by its angular velocity and applies drag.
		/// </summary>
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		// World box, axis-aligned (rotation ignored).
		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			var s = transform.lossyScale;
			var c = transform.position + Vector3.Scale(center, s);
			var h = Vector3.Scale(size, s);
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)) / 2;
			min = c - h;
			max = c + h;
		}
		// Slab test of p + d*t, t in [0, tMax]; returns the entry t, the entry axis and the outward normal.
		internal bool Intersect(Vector3 p, Vector3 d, float tMax, out float t, out Vector3 normal)
		{
			Bounds(out var min, out var max);
			float tIn = 0, tOut = tMax;
			int axis = -1;
			normal = Vector3.zero;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f) { if (p[i] < min[i] || p[i] > max[i]) return false; continue; }
				float t1 = (min[i] - p[i]) / d[i], t2 = (max[i] - p[i]) / d[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 >= tIn) { tIn = t1; axis = i; }
				if (t2 < tOut) tOut = t2;
				if (tIn > tOut) return false;
			}
			if (axis < 0) return false; // starts inside
			t = tIn;
			normal[axis] = d[axis] > 0 ? -1 : 1;
			return true;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public Transform transform => gameObject.transform;
	}

	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin;
		public Vector3 direction { get => dir; set => dir = value.normalized; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + dir * distance;
		public override string ToString() => "Origin: " + origin + ", Dir: " + dir;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider == null ? null : collider.transform;
		public Rigidbody rigidbody => collider == null ? null : collider.GetComponent<Rigidbody>();
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~4;
		static readonly HashSet<(Rigidbody, BoxCollider)> contacts = new HashSet<(Rigidbody, BoxCollider)>();

		static List<T> Live<T>() where T : Component =>
			GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();

		internal static void Simulate(float dt)
		{
			var boxes = Live<BoxCollider>().Where(b => b.enabled).ToList();
			foreach (var body in Live<Rigidbody>())
			{
				if (body.isKinematic || body.destroyed) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				// The body slides on: after a hit, the rest of the move goes on without the part into the box.
				Vector3 p0 = body.position, d = body.velocity * dt;
				BoxCollider hitBox = null;
				for (int pass = 0; pass < 3; pass++)
				{
					BoxCollider first = null;
					float best = 2;
					Vector3 hitNormal = Vector3.zero;
					foreach (var box in boxes)
					{
						if (box.isTrigger || box.gameObject == body.gameObject) continue;
						if (box.Intersect(p0, d, 1, out var t, out var n) && t < best) { best = t; first = box; hitNormal = n; }
					}
					if (first == null) { p0 += d; break; }
					hitBox = first;
					var before = body.velocity;
					p0 += d * best + hitNormal * 1e-4f;
					d *= 1 - best;
					var v = body.velocity;
					for (int i = 0; i < 3; i++) if (hitNormal[i] != 0) { v[i] = 0; d[i] = 0; }
					body.velocity = v;
					if (contacts.Add((body, first))) Collide(body, first, before);
				}
				body.position = p0;
				// Contacts last while the body stays on (or within a hair of) the box.
				contacts.RemoveWhere(k => k.Item1 == (object)body && k.Item2 != (object)hitBox && !Touching(k.Item2, body.position));
			}
			contacts.RemoveWhere(k => !k.Item1 || !k.Item2 || !k.Item1.gameObject.activeInHierarchy || !k.Item2.gameObject.activeInHierarchy || !k.Item2.enabled);
		}

		static bool Touching(BoxCollider box, Vector3 p)
		{
			if (!box || !box.enabled || !box.gameObject.activeInHierarchy) return false;
			box.Bounds(out var min, out var max);
			const float e = 1e-3f;
			return p.x >= min.x - e && p.x <= max.x + e && p.y >= min.y - e && p.y <= max.y + e && p.z >= min.z - e && p.z <= max.z + e;
		}

		/// <summary>
		/// Only OnCollisionEnter is sent, once when a contact starts, and the box is not pushed
		/// back; there is no OnCollisionStay, OnCollisionExit or OnTriggerEnter as in Unity.
		/// </summary>
		static void Collide(Rigidbody body, BoxCollider box, Vector3 velocity)
		{
			var boxBody = box.GetComponent<Rigidbody>();
			var rel = velocity - (boxBody != null ? boxBody.velocity : Vector3.zero);
			var toBody = new Collision { gameObject = box.gameObject, collider = box, rigidbody = boxBody, relativeVelocity = rel };
			var toBox = new Collision { gameObject = body.gameObject, collider = body.GetComponent<Collider>(), rigidbody = body, relativeVelocity = rel };
			foreach (var mb in body.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, "OnCollisionEnter", toBody, true);
			foreach (var mb in box.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, "OnCollisionEnter", toBox, true);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray, out hit, distance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default;
			float best = float.PositiveInfinity;
			foreach (var box in Live<BoxCollider>())
			{
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				if (box.Intersect(ray.origin, ray.direction, distance, out var t, out var n) && t < best)
				{
					best = t;
					hit = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = box };
				}
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main
		{
			get
			{
				var cams = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToList();
				// When no enabled camera is tagged MainCamera, this falls back to any enabled
				// camera, whereas Unity returns null.
				return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
			}
		}
		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0));
		public Ray ViewportPointToRay(Vector3 p)
		{
			float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			var dir = new Vector3((2 * p.x - 1) * tan * aspect, (2 * p.y - 1) * tan, 1);
			// The ray starts at the camera's position, while Unity's starts on the near clip
			// plane.
			return new Ray(transform.position, transform.rotation * dir);
		}
	}
}
