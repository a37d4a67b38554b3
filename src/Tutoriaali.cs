using UnityEngine;

/// <summary>
/// The tutorial's pause. A TutorialButton prompt stops time when it opens; while one is up the
/// tutorial counts as paused (GUIManagerCS hides the HUD), and the prompt's click calls
/// Pause(false), which gives back the time scale the game ran at before. It belongs to the
/// tutorial level's scene alone: SavePoint takes it as the sign of the tutorial.
/// </summary>
public class Tutoriaali : MonoBehaviour {
	public static Tutoriaali Instance = null;

	private bool paussi;
	private float aikaSkaala = 1f;

	void Awake() {
		if (Instance == null)
			Instance = this;

		if (Instance != this) {
			Destroy(gameObject);
			return;
		}
	}

	void Update() {
		if (paussi) {
			return;
		}
		// The running time scale is kept, so the one from before the prompt can be given back.
		if (Time.timeScale > 0f) {
			aikaSkaala = Time.timeScale;
		}
		if (FindObjectOfType<TutorialButton>() != null) {
			Pause(true);
		}
	}

	public void Pause(bool pause) {
		if (pause) {
			if (!paussi && Time.timeScale > 0f) {
				aikaSkaala = Time.timeScale;
			}
			Time.timeScale = 0f;
		} else {
			// The prompt stopped time itself, so the time scale is given back even if the pause
			// had not been noticed yet.
			Time.timeScale = aikaSkaala;
		}
		paussi = pause;
		if (!pause && GameManager.Instance != null) {
			Time.timeScale = GameManager.Instance.getCurrentTimeScale();
		}
	}

	public bool getPauseStatus() {
		return paussi;
	}
}
