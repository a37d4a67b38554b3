/*
 * Moves focus between linked Buttons from the active device's direction input; Button and
 * ButtonFocus read focusedButton from this manager each frame.
 */
using UnityEngine;
using InControl;


namespace InterfaceMovement
{
	public class ButtonManager : MonoBehaviour 
	{
		public Button focusedButton;
		TwoAxisInputControl filteredDirection;

		void Awake()
		{
			filteredDirection = new TwoAxisInputControl();
			// Direction counts as pressed only beyond half deflection, so small stick drift does
			// not move focus.
			filteredDirection.StateThreshold = 0.5f;
		}

		void Update()
		{
			var inputDevice = InputManager.ActiveDevice;
			filteredDirection.Filter( inputDevice.Direction, Time.deltaTime );
			
			if (filteredDirection.Left.WasRepeated)
			{
				Debug.Log( "!!!" );
			}

			if (filteredDirection.Up.WasPressed)
			{
				MoveFocusTo( focusedButton.up );
			}
			
			if (filteredDirection.Down.WasPressed)
			{
				MoveFocusTo( focusedButton.down );
			}
			
			if (filteredDirection.Left.WasPressed)
			{
				MoveFocusTo( focusedButton.left );
			}

			if (filteredDirection.Right.WasPressed)
			{
				MoveFocusTo( focusedButton.right );
			}
		}

		/// <summary>
		/// A null neighbour keeps the current focus, so the edges of the grid stop movement.
		/// </summary>
		void MoveFocusTo( Button newFocusedButton )
		{
			if (newFocusedButton != null)
			{
				focusedButton = newFocusedButton;
			}
		}
	}
}
