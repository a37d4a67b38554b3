// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): renderers, so plain holders of their shader, material and settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ImageEffectBase : MonoBehaviour
	{
		public Shader shader;
		private Material m_Material;

		protected virtual void Start()
		{
			if (!shader)
				enabled = false;
		}

		protected Material material {
			get {
				if (m_Material == null) {
					m_Material = new Material(shader);
					m_Material.hideFlags = HideFlags.HideAndDontSave;
				}
				return m_Material;
			}
		}

		protected virtual void OnDisable()
		{
			if (m_Material)
				DestroyImmediate(m_Material);
		}
	}

	public class ImageEffects
	{
		// Hands the distortion's settings to the material, as the shader would read them.
		public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
		{
			material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
			material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		}
	}

	public class VignetteAndChromaticAberration : MonoBehaviour
	{
	}
}
