// Stand-in for Unity's Post-processing Stack v1 (UnityEngine.PostProcessing): a renderer, so plain holders of the profile and the effect models the game switches on and off; nothing is drawn.
using System;

namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public class PostProcessingProfile : ScriptableObject
	{
		public MotionBlurModel motionBlur = new MotionBlurModel();
		public BloomModel bloom = new BloomModel();
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
		public GrainModel grain = new GrainModel();
		public VignetteModel vignette = new VignetteModel();
	}

	[Serializable]
	public abstract class PostProcessingModel
	{
		bool m_Enabled;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	[Serializable] public class MotionBlurModel : PostProcessingModel { }
	[Serializable] public class BloomModel : PostProcessingModel { }
	[Serializable] public class AmbientOcclusionModel : PostProcessingModel { }
	[Serializable] public class ChromaticAberrationModel : PostProcessingModel { }
	[Serializable] public class GrainModel : PostProcessingModel { }
	[Serializable] public class VignetteModel : PostProcessingModel { }

	public static class GraphicsUtils
	{
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Object.Destroy(obj);
		}
	}
}
