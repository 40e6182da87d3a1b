// Stand-in for Unity's UnityEngine (not Unity's code): cameras, box colliders and ray casts.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's camera projection and ray casting; BoxCollider does a slab test in its own
	/// space and Physics.Raycast keeps the nearest hit among awakened, active objects.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fov = 60;
		public Rect rect = new Rect(0, 0, 1, 1);

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		/// A ray from the camera through a screen point (pixels, y up)
		public Ray ScreenPointToRay(Vector3 p)
		{
			Rect r = pixelRect;
			float nx = (p.x - r.x) / r.width * 2 - 1, ny = (p.y - r.y) / r.height * 2 - 1;
			float tan = (float)Math.Tan(fov * Mathf.Deg2Rad / 2);
			Vector3 d = new Vector3(nx * tan * r.width / r.height, ny * tan, 1);
			return new Ray(transform.position, transform.rotation * d);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Rect r = pixelRect;
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float tan = (float)Math.Tan(fov * Mathf.Deg2Rad / 2);
			float nx = l.x / l.z / (tan * r.width / r.height), ny = l.y / l.z / tan;
			return new Vector3(r.x + (nx + 1) / 2 * r.width, r.y + (ny + 1) / 2 * r.height, l.z);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds { min = transform.position, max = transform.position }; } }
		public virtual bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(c);
					for (int k = 0; k < 3; k++) { min[k] = Math.Min(min[k], w[k]); max[k] = Math.Max(max[k], w[k]); }
				}
				return new Bounds { min = min, max = max };
			}
		}

		/// Slab test in the box's own space; the distance is measured in world units
		public override bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformVector(ray.direction);
			// A ray that starts inside the box gets a hit at distance 0 with a zero normal in this
			// stub, while Unity's ray casts do not detect a collider that contains the ray's
			// origin.
			float tmin = 0, tmax = distance;
			int axis = -1;
			for (int k = 0; k < 3; k++)
			{
				float h = size[k] / 2;
				if (Math.Abs(d[k]) < 1e-8f) { if (o[k] < -h || o[k] > h) return false; continue; }
				float t1 = (-h - o[k]) / d[k], t2 = (h - o[k]) / d[k];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = k; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (float.IsNaN(tmin)) return false;
			hit.distance = tmin;
			hit.point = ray.GetPoint(tmin);
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = -Math.Sign(d[axis]);
			hit.normal = transform.TransformDirection(n);
			hit.collider = this;
			return true;
		}
	}

	public static class Physics
	{
		/// The nearest hit among the enabled colliders of active objects, skipping layer 2 (Ignore Raycast)
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!g.awakened || !g._active || g.destroyed || g.layer == 2) continue;
				foreach (Component c in g.components)
				{
					Collider col = c as Collider;
					RaycastHit h;
					if (col != null && col.enabled && col.Raycast(ray, out h, distance) && (!found || h.distance < hit.distance)) { hit = h; found = true; }
				}
			}
			return found;
		}
	}
}
