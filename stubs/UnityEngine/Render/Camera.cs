// Stand-in for the Unity engine's Camera: nothing is rendered, but it projects between the world, the
// viewport and the screen with its field of view (or orthographic size) on Screen's size.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float depth;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		/// <summary>Every enabled camera on an active object, by depth.</summary>
		public static Camera[] allCameras
		{
			get { return Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c && c.enabled).OrderBy(c => c.depth).ToArray(); }
		}

		// Half the view's extent at one unit in front (perspective) or in world units (orthographic).
		Vector2 HalfExtent()
		{
			float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
			float h = orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		/// <summary>x and y 0..1 across the view (bottom left 0,0), z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent();
			float d = orthographic ? 1f : local.z;
			if (Mathf.Abs(d) < 1e-6f) d = 1e-6f;
			return new Vector3(0.5f + local.x / (d * half.x) * 0.5f, 0.5f + local.y / (d * half.y) * 0.5f, local.z);
		}

		/// <summary>A ray from the near plane through the screen point (in pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector2 half = HalfExtent();
			float x = (position.x / Screen.width * 2f - 1f) * half.x;
			float y = (position.y / Screen.height * 2f - 1f) * half.y;
			Quaternion r = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + r * new Vector3(x, y, nearClipPlane), r * Vector3.forward);
			Vector3 dir = r * new Vector3(x, y, 1f);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		// Rendering comes after LateUpdate: once a frame (by the first camera), renderers learn whether
		// they became visible.
		void LateUpdate()
		{
			Camera[] all = allCameras;
			if (all.Length > 0 && all[0] == this) Renderer.UpdateVisibility();
		}
	}
}
