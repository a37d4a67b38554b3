using System;
using InControl;
using UnityEngine;


namespace Kontrollit
{
	/// <summary>
	/// Contains all the actions for the racing game.
	/// <para>
	/// A PlayerActionSet is the collection of PlayerActions that describe the controls
	/// for a game. Each action is created in the constructor with CreatePlayerAction.
	/// </para>
	/// <para>
	/// CreateWithDefaultBindings() attaches the default bindings and configures the
	/// ListenOptions for the player action set, which control rebinding behavior.
	/// </para>
	/// </summary>
	public class PlayerActions : PlayerActionSet
	{
		public string debugMsg;
		public PlayerAction Turbo;
		public PlayerAction Handbrake;
		public PlayerAction UseItem;
		public PlayerAction Nudge;
		public PlayerAction SteerLeft;
		public PlayerAction SteerRight;
		public PlayerAction Accelerate;
		public PlayerAction BrakeReverse;
		public PlayerAction ChangeWeapon;
		public PlayerAction ChangeMusic;
		public PlayerAction PhotoMode;


		public PlayerTwoAxisAction Move;


		/// <summary>
		/// Runs when the set is created to initialize the PlayerAction and PlayerTwoAxisAction.
		/// </summary>
		public PlayerActions()
		{
			// Creation order sets the order actions are prompted in, because RemapControl walks
			// Actions by index.
			Turbo			= CreatePlayerAction( "Turbo" );
			Handbrake		= CreatePlayerAction( "Handbrake" );
			UseItem			= CreatePlayerAction( "Use Item" );
			Nudge			= CreatePlayerAction( "Nudge" );
			SteerLeft		= CreatePlayerAction( "Steer Left" );
			SteerRight		= CreatePlayerAction( "Steer Right" );
			Accelerate		= CreatePlayerAction( "Accelerate" );
			BrakeReverse	= CreatePlayerAction( "Brake/Reverse" );
			ChangeWeapon	= CreatePlayerAction( "Change Weapon" );
			ChangeMusic		= CreatePlayerAction( "Change Music" );
			PhotoMode		= CreatePlayerAction( "Photo Mode" );

			// Move is built from the four directional actions, so rebinding them also changes
			// Move. The arguments are negative X, positive X, negative Y, positive Y.
			Move = CreateTwoAxisPlayerAction( SteerLeft, SteerRight, BrakeReverse, Accelerate);
		}


		/// <summary>
		/// Create an instance of this PlayerActionSet with default bindings attached.
		/// This also configures ListenOptions to prevent the Escape key from binding
		/// and allows unknown controllers to bind.
		/// </summary>
		public static PlayerActions CreateWithDefaultBindings()
		{
			// Each action gets its key before its gamepad control, so slot 0 starts as keyboard
			// and slot 1 as gamepad. The remap screen relies on that.
			var playerActions = new PlayerActions();

			// Turbo
			playerActions.Turbo.AddDefaultBinding( Key.Shift );
			playerActions.Turbo.AddDefaultBinding( InputControlType.Action1 );

			// Nudge
			playerActions.Nudge.AddDefaultBinding( Key.Q );
			playerActions.Nudge.AddDefaultBinding( InputControlType.Action4 );

			// UseItem
			playerActions.UseItem.AddDefaultBinding( Key.E );
			playerActions.UseItem.AddDefaultBinding( InputControlType.Action2 );

			// Handbrake
			playerActions.Handbrake.AddDefaultBinding( Key.Space );
			playerActions.Handbrake.AddDefaultBinding( InputControlType.Action3 );

			// Accelerate
			playerActions.Accelerate.AddDefaultBinding( Key.W );
			playerActions.Accelerate.AddDefaultBinding(InputControlType.RightTrigger );

			// BrakeReverse
			playerActions.BrakeReverse.AddDefaultBinding( Key.S );
			playerActions.BrakeReverse.AddDefaultBinding(InputControlType.LeftTrigger );

			// SteerLeft
			playerActions.SteerLeft.AddDefaultBinding( Key.A );
			playerActions.SteerLeft.AddDefaultBinding(InputControlType.LeftStickLeft );

			// SteerRight
			playerActions.SteerRight.AddDefaultBinding( Key.D );
			playerActions.SteerRight.AddDefaultBinding(InputControlType.LeftStickRight );

			// ChangeWeapon
			playerActions.ChangeWeapon.AddDefaultBinding( Key.R );
			playerActions.ChangeWeapon.AddDefaultBinding(InputControlType.DPadDown );

			// ChangeMusic
			playerActions.ChangeMusic.AddDefaultBinding( Key.T );
			playerActions.ChangeMusic.AddDefaultBinding(InputControlType.DPadUp );

			// Photo Mode
			playerActions.PhotoMode.AddDefaultBinding( Key.P );
			playerActions.PhotoMode.AddDefaultBinding(InputControlType.RightBumper );

			// Controller, and remap options
			playerActions.ListenOptions.IncludeUnknownControllers = true; // joyistick
			// Two slots per action, one keyboard and one gamepad, matching the two values of
			// bindingsKanava.
			playerActions.ListenOptions.MaxAllowedBindings = 2;
			// The same input may be bound to several actions.
			playerActions.ListenOptions.AllowDuplicateBindingsPerSet = true;

			// Set up callback to prevent accepting the Escape key for remaps.
			playerActions.ListenOptions.OnBindingFound = (action, binding) => {
				// Escape stops listening instead of being bound. Returning false discards it, and
				// Update then sees listening has ended and moves to the next action.
				if (binding == new KeyBindingSource( Key.Escape ) )
				{
					action.StopListeningForBinding();
					return false;
				}

				return true;
			};

			playerActions.ListenOptions.OnBindingAdded += (action, binding) => {
				Debug.Log( "Binding added... " + binding.DeviceName + ": " + binding.Name );
			};


			playerActions.ListenOptions.OnBindingRejected += (action, binding, reason) => {
				// The timer may be absent, so the extra 0.85 is added only when an instance
				// exists.
				if (MyTimer.Instance != null)
				{
					MyTimer.Instance.addTime( 0.85f );
				}

				MyDebug.Log( "Bindingss rejected... " + reason );
			};

			return playerActions;
		}
	}

	/// <summary>
	/// Class that lets user remap controls in runtime.
	/// Mouse and keyboard binding can be mixed with the gamepad.
	///
	/// State is stored in InControl binding string that is saved into player prefs.
	/// </summary>
	public class RemapControl : MonoBehaviour
	{

		public int lastInputType;	// 0 keyboard, 1 device

		/// <summary>
		/// Which binding slot is being remapped: 0 keyboard, 1 gamepad.
		/// </summary>
		public int bindingsKanava;

		public TextMesh ohje;
		public TextMesh ohjeBindings;
		public TextMesh ohjeButtonType;

		[SerializeField] private string[] nimet;

		private string[] primaryNapit;
		private string[] alternativeNapit;

		private PlayerAction[] napit;

		private string currentText = string.Empty;
		private int indeksi;
		private bool valmis;

		public Renderer dUp;
		public Renderer dDown;
		public Renderer dLeft;
		public Renderer dRight;

		public Renderer green;
		public Renderer red;
		public Renderer blue;
		public Renderer yellow;


		public Renderer leftTrigger;
		public Renderer rightTrigger;

		public Transform leftStick;
		public Transform rightStick;

		private PlayerActions remapped;
		private float pressTreshold = 0.2f;
		private string saveData;
		private int rotSpeed = 450;

		[SerializeField]
		private int actionCount; //	< The number of actions to remap.


		private void OnEnable()
		{
			if (PlayerPrefs.HasKey( "bindingsKanava" ))
			{
				bindingsKanava = PlayerPrefs.GetInt( "bindingsKanava" );
			}

			// Only slots 0 and 1 exist with two allowed bindings, so larger saved values are
			// capped.
			if (bindingsKanava > 1)
			{
				bindingsKanava = 1;
			}

			// Create an instance of the PlayerActionSet with default bindings loaded.
			remapped = PlayerActions.CreateWithDefaultBindings();

			// Saved bindings overlay the defaults. With no stored entry, the defaults stay.
			LoadBindings();

			// Must be set before Luo, which sizes its arrays from it.
			actionCount = remapped.Actions.Count;

			valmis = false;
			// Luo fills napit before Aloita indexes it.
			Luo();
			Aloita();
		}


		/// <summary>
		/// Destroy resources that the PlayerActionSet is using, such as the Bindings.
		/// </summary>
		void OnDisable()
		{
			remapped.Destroy();
		}


		void Update()
		{
			LastInputType();

			// Advances when Escape is pressed or the current action stops listening, which happens
			// once a binding is accepted or Escape is refused. When already done, Escape exits at
			// once instead of waiting for the delayed Exit.
			if (Input.GetKeyDown( KeyCode.Escape ) || (!valmis && !napit[indeksi].IsListeningForBinding))
			{
				if (valmis)
				{
					ManualExit();
				}
				else
				{
					Seuraava();
				}
			}

			if (valmis)
			{
				ohje.text = "Calibration done!";
				ohjeBindings.text = string.Empty;
				return;
			}

			var buttonType = bindingsKanava == 0 ? "key" : "gamepad button";

			ohjeButtonType.text = bindingsKanava == 0 ? "Keyboard calibration" : "Gamepad calibration";
			ohje.text = "<color=#444444FF>Press " + buttonType + " for</color>\n" + nimet[indeksi].ToUpper();

			// draw bindings text
			currentText = string.Empty;

			// Slot 0 is labelled keyboard and slot 1 gamepad, following the default binding order.
			if (napit[indeksi].Bindings.Count > 0)
			{
				currentText += String.Format( "CURRENT\nKeyboard: {0}", napit[indeksi].Bindings[0].Name );
			}

			if (napit[indeksi].Bindings.Count > 1)
			{
				currentText += String.Format( "\nGamepad: {0}", napit[indeksi].Bindings[1].Name );
			}

			ohjeBindings.text = currentText;
		}


		void Aloita()
		{
			Remap();
		}


		void Luo()
		{
			nimet = new string[actionCount];
			napit = new PlayerAction[actionCount];

			for (int i = 0; i < actionCount; i++)
			{
				napit[i] = remapped.Actions[i];
				nimet[i] = napit[i].Name;
			}
		}


		/// <summary>
		/// Removes slot 1 before slot 0. Removing slot 0 first would shift slot 1 down and fail the
		/// Count check, leaving it behind.
		/// </summary>
		void Tyhjenna()
		{
			for (int i = 0; i < actionCount; i++)
			{
				if (napit[i].Bindings.Count > 1)
					napit[i].RemoveBinding( napit[i].Bindings[1] );

				if (napit[i].Bindings.Count > 0)
					napit[i].RemoveBinding( napit[i].Bindings[0] );
			}
		}

		void Kuuntele()
		{
			MyDebug.Log( "Nappi " + indeksi + " is listening: " + napit[indeksi].IsListeningForBinding );
		}


		void Seuraava()
		{
			indeksi++;

			if (indeksi >= actionCount)
			{
				// viimeinen
				indeksi = actionCount - 1;

				SaveBindings();

				valmis = true;
				// Delayed one second so the done message stays visible. ManualExit cancels this.
				Invoke( "Exit", 1.0f );
			}
			else
			{
				// NEXT
				Remap();
			}
		}


		/// <summary>
		/// Store what was the last active device to use
		/// </summary>
		void LastInputType()
		{
			// Unknown devices count as gamepad. Any other or no source falls back to keyboard.
			if (remapped.LastInputType == BindingSourceType.KeyBindingSource)
			{
				lastInputType = 0;
			}
			else if (
				remapped.LastInputType == BindingSourceType.DeviceBindingSource ||
				remapped.LastInputType == BindingSourceType.UnknownDeviceBindingSource
			)
			{
				lastInputType = 1;
			}
			else
			{
				lastInputType = 0;
			}
		}


		void Remap()
		{
			// Replaces the binding in the active slot when one exists. Otherwise it listens to add
			// a new binding.
			if (napit[indeksi] != null && napit[indeksi].Bindings.Count > bindingsKanava && napit[indeksi].Bindings[bindingsKanava] != null)
			{
				napit[indeksi].ListenForBindingReplacing( napit[indeksi].Bindings[bindingsKanava] );
			}
			else
			{
				napit[indeksi].ListenForBinding();
			}
		}


		void ManualExit()
		{
			// Stops a pending delayed Exit so the scene load is not triggered twice.
			CancelInvoke();

			ohje.text = "Exit...";
			Exit();
		}


		void Exit()
		{
			// Lets the gamepad manager pick up the newly saved bindings when one exists.
			if (GamepadManager.Instance != null)
			{
				GamepadManager.Instance.LoadBindings();
			}

			MyDebug.Log( "EXIT..." );

			MySceneLoader.LoadLevel( "settings" );
		}


		void DebugVisut()
		{
			// visual test - left stick
			leftStick.Rotate( Vector3.down, rotSpeed * Time.deltaTime * remapped.Move.X, Space.World );
			leftStick.Rotate( Vector3.right, rotSpeed * Time.deltaTime * remapped.Move.Y, Space.World );

			// visual test - front buttons
			if (remapped.Turbo.IsPressed)
				green.material.color = Color.Lerp( green.material.color, Color.green, 0.5f );
			else
				green.material.color = Color.Lerp( green.material.color, Color.white, 0.5f );

			if (remapped.Handbrake.IsPressed)
				blue.material.color = Color.Lerp( blue.material.color, Color.blue, 0.5f );
			else
				blue.material.color = Color.Lerp( blue.material.color, Color.white, 0.5f );

			if (remapped.UseItem.IsPressed)
				red.material.color = Color.Lerp( red.material.color, Color.red, 0.5f );
			else
				red.material.color = Color.Lerp( red.material.color, Color.white, 0.5f );

			if (remapped.Nudge.IsPressed)
				yellow.material.color = Color.Lerp( yellow.material.color, Color.yellow, 0.5f );
			else
				yellow.material.color = Color.Lerp( yellow.material.color, Color.white, 0.5f );


			// gas
			if (remapped.Move.Y > pressTreshold)
				rightTrigger.material.color = Color.Lerp( rightTrigger.material.color, Color.green, 0.5f );
			else
				rightTrigger.material.color = Color.Lerp( rightTrigger.material.color, Color.white, 0.5f );

			// brake
			if (remapped.Move.Y < -pressTreshold)
				leftTrigger.material.color = Color.Lerp( leftTrigger.material.color, Color.red, 0.5f );
			else
				leftTrigger.material.color = Color.Lerp( leftTrigger.material.color, Color.white, 0.5f );
		}


		public void ResetBindings()
		{
			// Restores every action to its defaults. Saving afterwards overwrites any stored
			// remap.
			remapped.Reset();
			SaveBindings();
			ManualExit();
		}

		void SaveBindings()
		{
			// Stored as the InControl binding string. LoadBindings reads it back on the next
			// enable.
			saveData = remapped.Save();
			PlayerPrefs.SetString( "Bindings", saveData );
		}


		void LoadBindings()
		{
			if (PlayerPrefs.HasKey( "Bindings" ))
			{
				saveData = PlayerPrefs.GetString( "Bindings" );
				remapped.Load( saveData );
			}
		}


		void OnApplicationQuit()
		{
			// Writes pending PlayerPrefs changes, including saved bindings, to disk.
			PlayerPrefs.Save();
		}
	}
}
