/*
 * Moves the object along its local up axis at a speed driven by the active device's right trigger.
 * A rising trigger value ramps speed toward maxSpeed, and a falling one ramps it toward -maxSpeed,
 * each over duration seconds from the speed at the moment of change.
 */
using UnityEngine;
using InControl;

public class LerpOnSpacebarScript : MonoBehaviour 
{

	InputDevice inputDevice;
    
        //duration of the lerping operation
        public float duration = 1.0F;
 
        // speed factor of the operation.
        public float maxSpeed = 10.0F;
 
		public bool isLerping;
		private float timeStartedLerping;
		private float timeEndedLerping;

		public float accel;
		public float prevAccel;

		public float minSpeed;
		public float currSpeed;

		public float startSpeed;


		//method for starting the lerping operation
		void StartLerping() {
            isLerping = true;
            timeStartedLerping = Time.time;
			startSpeed = currSpeed;
        }

		void EndLerping() {
            isLerping = false;
			timeEndedLerping = Time.time;
			startSpeed = currSpeed;
        }
 
		void Update(){
			inputDevice = InputManager.ActiveDevice;
			accel = inputDevice.RightTrigger;

            // Runs on every frame the value rises, so pressing further restarts the ramp from the
            // current speed.
            if (accel>prevAccel) {
				StartLerping();
            }

			if (prevAccel>accel) {
				EndLerping();
			}

			prevAccel = accel;
        }

        void FixedUpdate() {
            //check if we are currently lerping
            if (isLerping) {
                float timeSinceStarted = Time.time - timeStartedLerping;

                float precentageComplete = timeSinceStarted / duration;

                // Mathf.Lerp clamps the fraction, so after duration the speed holds at maxSpeed;
                // with startSpeed 0 and duration 1, half a second in gives 5.
                currSpeed = Mathf.Lerp(startSpeed,maxSpeed,precentageComplete);
            } else {
                float timeSinceStarted = Time.time - timeEndedLerping;
                
                float precentageComplete = timeSinceStarted / duration;

                currSpeed = Mathf.Lerp(startSpeed,-maxSpeed,precentageComplete);
            }

            transform.Translate(Vector3.up*Time.deltaTime*currSpeed);
        }
}
