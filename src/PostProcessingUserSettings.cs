/*
 * Applies the player's saved post-processing choices to a per-instance copy of the camera's
 * profile. OnEnable clones the profile and can only switch off effects that the profile already
 * enables, using PlayerPrefsX flags. With useUpdate set, Update writes every flag each frame, so a
 * saved true can turn on an effect the profile had off. DisableMotionBlur turns motion blur off on
 * the copy only.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

[RequireComponent(typeof(PostProcessingBehaviour))]
public class PostProcessingUserSettings : MonoBehaviour {
   
    private PostProcessingProfile m_Profile;
	public bool useUpdate = false;

    void OnEnable()
    {
        var behaviour = GetComponent<PostProcessingBehaviour>();

        // The profile can be null at runtime
        if (behaviour.profile == null)
        {
            // With no profile there is nothing to adjust; m_Profile stays null, so
            // DisableMotionBlur does nothing.
            enabled = false;
            return;
        }

        // To avoid modifying the original asset we have to instantiate a copy
        // of it before changing anything
        m_Profile = Instantiate(behaviour.profile);
        behaviour.profile = m_Profile;

		if (m_Profile.motionBlur.enabled == true)
		m_Profile.motionBlur.enabled = PlayerPrefsX.GetBool("MotionBlur");

		if (m_Profile.bloom.enabled == true)
			m_Profile.bloom.enabled = PlayerPrefsX.GetBool("Bloom");

		if (m_Profile.ambientOcclusion.enabled == true)
            m_Profile.ambientOcclusion.enabled = PlayerPrefsX.GetBool("AmbientOcclusion");
		
		if (m_Profile.chromaticAberration.enabled == true)
            m_Profile.chromaticAberration.enabled = PlayerPrefsX.GetBool("ChromaticAberration");

		if (m_Profile.grain.enabled == true)
			m_Profile.grain.enabled = PlayerPrefsX.GetBool("Noise");

		if (m_Profile.vignette.enabled == true)
			m_Profile.vignette.enabled = PlayerPrefsX.GetBool("Vignette");

    }

    void Update()
    {		

		if (useUpdate == false)
		return;

		if (m_Profile != null) {

			m_Profile.motionBlur.enabled = PlayerPrefsX.GetBool("MotionBlur");
			m_Profile.bloom.enabled = PlayerPrefsX.GetBool("Bloom");
			m_Profile.ambientOcclusion.enabled = PlayerPrefsX.GetBool("AmbientOcclusion");
			m_Profile.chromaticAberration.enabled = PlayerPrefsX.GetBool("ChromaticAberration");
			m_Profile.grain.enabled = PlayerPrefsX.GetBool("Noise");
			m_Profile.vignette.enabled = PlayerPrefsX.GetBool("Vignette");
			
		}

    }

	public void DisableMotionBlur() {
		if (m_Profile != null) {
			m_Profile.motionBlur.enabled = false;
		}
	}
}
