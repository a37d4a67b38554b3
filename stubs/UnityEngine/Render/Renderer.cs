// Stand-in for the Unity engine's Renderer family (Renderer, MeshRenderer, SpriteRenderer, LineRenderer):
// nothing is drawn; they hold their state, and visibility is answered from the enabled cameras.
using System.Linq;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material sharedMaterial;
		// The instance this renderer made for itself (Unity clones the shared material on first .material).
		[NoCopy] Material owned;
		[NoCopy] bool wasVisible;

		public Material material
		{
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
				if (!ReferenceEquals(sharedMaterial, owned))
				{
					owned = new Material(sharedMaterial);
					owned.name = sharedMaterial.name + " (Instance)";
					sharedMaterial = owned;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		/// <summary>Seen by an enabled camera: the object's position falls inside its view.</summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Vector3 p = transform.position;
				foreach (Camera cam in Camera.allCameras)
				{
					Vector3 v = cam.WorldToViewportPoint(p);
					if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
				}
				return false;
			}
		}

		// Sends OnBecameVisible / OnBecameInvisible to the scripts of renderers whose visibility changed.
		internal static void UpdateVisibility()
		{
			foreach (Renderer r in Host.Live().SelectMany(g => g.components.OfType<Renderer>()).ToList())
			{
				if (!r) continue;
				bool now = r.isVisible;
				if (now == r.wasVisible) continue;
				r.wasVisible = now;
				r.gameObject.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public float startWidth = 1f, endWidth = 1f;

		public int positionCount
		{
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, Mathf.Max(0, value)); }
		}
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetPositions(Vector3[] points) { for (int i = 0; i < points.Length && i < positions.Length; i++) positions[i] = points[i]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}
}
