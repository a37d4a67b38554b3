/*
 * Records this object's pose about once every 1/60 second while the game runs, keeping a rolling
 * buffer of the latest frameCount poses. After game over, pressing R strips most components from
 * this object and its children and replays the buffer from the oldest pose at the same rate.
 * Update reads the game state from GameManager every frame and switches between recording and
 * playback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Recorder : MonoBehaviour {

	[SerializeField] private int index = 0;
	[SerializeField] private int framesRecorded = 0;
	private List<Vector3> positions;
	private List<Quaternion> rotations;

	public bool gameStarted = false;
	public bool gameOver = false;

	private float nextActionTime = 0.0f;
	private float period = 0.1f;

	public int frameCount = 300;

	private int fps = 60;
	private bool rewind = false; 
	private bool poistettu = false; 

	// Use this for initialization
	void Start () 
	{
		// At 60 fps the period is about 0.0167 s, so the default 300 frames hold about five
		// seconds.
		period = 1.0f/fps;
		index = 0;

		positions = new List<Vector3> ();
		rotations = new List<Quaternion> ();
	}

	void Update()
	{
		
		if (GameManager.Instance != null) {
			gameStarted = GameManager.Instance.isGameStarted ();
			gameOver = GameManager.Instance.isGameOver ();
		}


		if (gameStarted == false)
			return;


		if (gameOver == false) {
			if (Time.time > nextActionTime) {				
				nextActionTime = Time.time + period;
				Record ();
			}
		} else {

			if (Input.GetKeyDown (KeyCode.R))
				Rewind ();

			if (rewind == true && Time.time > nextActionTime) {				
				nextActionTime = Time.time + period;
					Play ();

			}
		}

	}

	void Record() 
	{
		positions.Add(transform.position);

		rotations.Add(transform.rotation);


		// Dropping the oldest entry keeps each list at frameCount entries; the 301st record evicts
		// the first.
		if (positions.Count > frameCount) {
			positions.RemoveAt (0);
		}		

		if (rotations.Count > frameCount) {
			rotations.RemoveAt (0);
		}		

		framesRecorded++;

		if (framesRecorded > frameCount)
			framesRecorded = frameCount;
	}

	void Rewind () {

		if (poistettu == false)
			PoistaTurhat ();
		
		rewind = false;
		index = 0;

		transform.position = positions [index];
		transform.rotation = rotations [index];
		 
		// Resetting the timer lets the first Play run on the next Update.
		nextActionTime = 0.0f;
	
		// frameCount is clamped to the number of stored poses, so Play's end check never indexes
		// past the buffer when fewer frames were captured.
		if (frameCount > positions.Count)
			frameCount = positions.Count;
		
		rewind = true;
	}

	void Play()
	{

		transform.position = positions [index];
		transform.rotation = rotations [index];


		index++;
		// Playback stops after frameCount-1 and leaves the object on that pose.
		if (index >= frameCount) {
			rewind = false;
			index = (frameCount-1);		
		}

	}

	void PoistaTurhat() {

		poistettu = true;

		// do not change without considering consequences first! :)
		Component[] components = this.GetComponentsInChildren<Component>();
		foreach (Component comp in components) {
			
			System.Type type = comp.GetType ();
						
			// Only transforms, mesh rendering, the audio listener and this recorder are kept, so
			// other scripts and physics on the object stop acting during playback; the poistettu
			// flag limits this to the first rewind.
			if (type != typeof(Transform) && type != typeof(AudioListener) && type != typeof(MeshFilter)	 
					&& type != typeof(Recorder) && type != typeof(MeshRenderer)) {
				
				Destroy (comp);
			}
			
		}	

	}
}
