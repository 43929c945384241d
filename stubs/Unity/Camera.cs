// Stand-in for the Unity engine's Camera, Screen, colliders and Physics raycasts: written for this project, not the engine's code.
// Cameras are orthographic: the view is 2*orthographicSize world units high, aspect*that wide, looking along the camera's +z.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// The default is a 720 by 1280 portrait screen, and these values can be set; Unity's
        /// width, height and dpi are read-only and come from the display.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320f;
        public static bool fullScreen { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        public float depth { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect => pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight;
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;

        public static Camera main
        {
            get
            {
                var cams = allCameras;
                // With no camera tagged MainCamera, this falls back to the first enabled camera,
                // whereas Unity returns null.
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
        public static Camera[] allCameras => Engine.s_objects.Where(g => !g.m_destroyed && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray();

        // camera-local point for a viewport point (0..1) at distance z
        Vector3 ViewportToLocal(Vector3 v) => new Vector3((v.x * 2 - 1) * orthographicSize * aspect, (v.y * 2 - 1) * orthographicSize, v.z);

        public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position + transform.rotation * ViewportToLocal(v);
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            var r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v)
        {
            v.z = nearClipPlane;
            return new Ray(ViewportToWorldPoint(v), transform.rotation * Vector3.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        /// <summary>
        /// The base Collider never reports a hit, whereas Unity's colliders are hit according to
        /// their shape.
        /// </summary>
        internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || !Intersect(ray, out float d) || d > maxDistance) return false;
            hitInfo = new RaycastHit(this, d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }

        // Slab test in the box's local space; the ray parameter is the same there, so it is the world distance.
        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            var t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9)
                {
                    if (o[i] < min[i] - 1e-5f || o[i] > max[i] + 1e-5f) return false;
                    continue;
                }
                double a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
                if (a > b) (a, b) = (b, a);
                tmin = Math.Max(tmin, a); tmax = Math.Min(tmax, b);
                if (tmin > tmax + 1e-6) return false;
            }
            if (tmin < 0) return false;   // a ray starting inside a box does not hit it
            distance = (float)tmin;
            return true;
        }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider c, float d) { collider = c; distance = d; }
        /// <summary>
        /// Only the collider and the distance are kept; Unity's hit also gives the point and the
        /// normal.
        /// </summary>
        public Collider collider { get; }
        public float distance { get; }
    }

    public static class Physics
    {
        /// <summary>The nearest hit on an enabled collider of an active object in the layer mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in Engine.s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.m_components)
                    if (c is Collider col && !col.m_destroyed && col.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            }
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Count > 0;
        }
    }
}
