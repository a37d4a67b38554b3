// Replacement for InControl's InputDevice: a gamepad whose control values the host sets, polled once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class InputDevice
	{
		/// <summary>Stands in when no device is attached: every control rests at zero.</summary>
		public static readonly InputDevice Null = new InputDevice( "None" );

		public string Name { get; private set; }

		/// <summary>The input tick in which one of its controls last changed.</summary>
		public ulong LastChangeTick { get; private set; }

		readonly Dictionary<InputControlType, InputControl> buttons = new Dictionary<InputControlType, InputControl>();
		readonly Dictionary<InputControlType, float> raw = new Dictionary<InputControlType, float>();

		public TwoAxisInputControl LeftStick { get; private set; }
		public TwoAxisInputControl RightStick { get; private set; }
		public TwoAxisInputControl DPad { get; private set; }

		/// <summary>The D-pad when it is pushed, otherwise the left stick.</summary>
		public TwoAxisInputControl Direction { get; private set; }

		public OneAxisInputControl LeftStickX { get; private set; }
		public OneAxisInputControl LeftStickY { get; private set; }
		public OneAxisInputControl RightStickX { get; private set; }
		public OneAxisInputControl RightStickY { get; private set; }

		public InputDevice( string name )
		{
			Name = name;
			for (var type = InputControlType.Action1; type <= InputControlType.Command; type++)
			{
				var control = new InputControl( HandleOf( type ), type );
				// Triggers are analog; half way counts as pressed.
				if (type == InputControlType.LeftTrigger || type == InputControlType.RightTrigger)
				{
					control.StateThreshold = 0.5f;
				}
				buttons[type] = control;
			}
			LeftStick = new TwoAxisInputControl();
			RightStick = new TwoAxisInputControl();
			DPad = new TwoAxisInputControl();
			Direction = new TwoAxisInputControl();
			LeftStickX = new OneAxisInputControl();
			LeftStickY = new OneAxisInputControl();
			RightStickX = new OneAxisInputControl();
			RightStickY = new OneAxisInputControl();
		}

		public InputControl Action1 { get { return buttons[InputControlType.Action1]; } }
		public InputControl Action2 { get { return buttons[InputControlType.Action2]; } }
		public InputControl Action3 { get { return buttons[InputControlType.Action3]; } }
		public InputControl Action4 { get { return buttons[InputControlType.Action4]; } }
		public InputControl LeftTrigger { get { return buttons[InputControlType.LeftTrigger]; } }
		public InputControl RightTrigger { get { return buttons[InputControlType.RightTrigger]; } }
		public InputControl LeftBumper { get { return buttons[InputControlType.LeftBumper]; } }
		public InputControl RightBumper { get { return buttons[InputControlType.RightBumper]; } }
		public InputControl DPadUp { get { return buttons[InputControlType.DPadUp]; } }
		public InputControl DPadDown { get { return buttons[InputControlType.DPadDown]; } }
		public InputControl DPadLeft { get { return buttons[InputControlType.DPadLeft]; } }
		public InputControl DPadRight { get { return buttons[InputControlType.DPadRight]; } }

		public bool MenuWasPressed
		{
			get
			{
				return buttons[InputControlType.Start].WasPressed
					|| buttons[InputControlType.Back].WasPressed
					|| buttons[InputControlType.Command].WasPressed;
			}
		}

		public bool AnyButtonWasPressed
		{
			get
			{
				foreach (InputControl control in buttons.Values)
				{
					if (control.WasPressed) return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The host's (or a test's) hand on the pad: the control holds this value until set again.
		/// Buttons and triggers take 0..1, stick axes -1..1 and stick directions 0..1.
		/// </summary>
		public void SetControl( InputControlType control, float value )
		{
			raw[control] = value;
		}

		float Raw( InputControlType control )
		{
			float value;
			return raw.TryGetValue( control, out value ) ? value : 0.0f;
		}

		/// <summary>The current value of a control, as a binding to it reads it.</summary>
		internal float GetValue( InputControlType control )
		{
			InputControl button;
			if (buttons.TryGetValue( control, out button )) return button.Value;
			switch (control)
			{
				case InputControlType.LeftStickX: return LeftStick.X;
				case InputControlType.LeftStickY: return LeftStick.Y;
				case InputControlType.RightStickX: return RightStick.X;
				case InputControlType.RightStickY: return RightStick.Y;
				default:
					OneAxisInputControl direction = DirectionControl( control );
					return direction == null ? 0.0f : direction.Value;
			}
		}

		OneAxisInputControl DirectionControl( InputControlType control )
		{
			switch (control)
			{
				case InputControlType.LeftStickUp: return LeftStick.Up;
				case InputControlType.LeftStickDown: return LeftStick.Down;
				case InputControlType.LeftStickLeft: return LeftStick.Left;
				case InputControlType.LeftStickRight: return LeftStick.Right;
				case InputControlType.RightStickUp: return RightStick.Up;
				case InputControlType.RightStickDown: return RightStick.Down;
				case InputControlType.RightStickLeft: return RightStick.Left;
				case InputControlType.RightStickRight: return RightStick.Right;
			}
			return null;
		}

		/// <summary>The control that crossed half way in this tick, for listening to a new binding.</summary>
		internal InputControlType PressedControl()
		{
			for (var type = InputControlType.Action1; type <= InputControlType.RightStickRight; type++)
			{
				OneAxisInputControl control = null;
				InputControl button;
				if (buttons.TryGetValue( type, out button )) control = button;
				else control = DirectionControl( type );

				if (control != null && control.UpdateTick == InputManager.CurrentTick
					&& control.Value >= 0.5f && control.LastValue < 0.5f)
				{
					return type;
				}
			}
			return InputControlType.None;
		}

		/// <summary>Names as on a common pad: face buttons by their letters, the rest spelled out.</summary>
		internal static string HandleOf( InputControlType control )
		{
			// These names are the same for every device. InControl takes control handles from the
			// device's profile, so on its pads the face buttons and others can carry different
			// names.
			switch (control)
			{
				case InputControlType.Action1: return "A";
				case InputControlType.Action2: return "B";
				case InputControlType.Action3: return "X";
				case InputControlType.Action4: return "Y";
				case InputControlType.None: return string.Empty;
			}
			string name = control.ToString().Replace( "DPad", "D-Pad " );
			var text = new System.Text.StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				if (i > 0 && char.IsUpper( name[i] ) && name[i - 1] != ' ' && name[i - 1] != '-') text.Append( ' ' );
				text.Append( name[i] );
			}
			return text.ToString();
		}

		static float Axis( float value )
		{
			return Mathf.Clamp( value, -1.0f, 1.0f );
		}

		internal void Update( ulong tick, float deltaTime )
		{
			bool changed = false;
			foreach (InputControl button in buttons.Values)
			{
				button.UpdateWithValue( Raw( button.Target ), tick, deltaTime );
				changed |= button.HasChanged;
			}

			float lx = Axis( Raw( InputControlType.LeftStickX ) + Raw( InputControlType.LeftStickRight ) - Raw( InputControlType.LeftStickLeft ) );
			float ly = Axis( Raw( InputControlType.LeftStickY ) + Raw( InputControlType.LeftStickUp ) - Raw( InputControlType.LeftStickDown ) );
			float rx = Axis( Raw( InputControlType.RightStickX ) + Raw( InputControlType.RightStickRight ) - Raw( InputControlType.RightStickLeft ) );
			float ry = Axis( Raw( InputControlType.RightStickY ) + Raw( InputControlType.RightStickUp ) - Raw( InputControlType.RightStickDown ) );
			LeftStick.UpdateWithAxes( lx, ly, tick, deltaTime );
			RightStick.UpdateWithAxes( rx, ry, tick, deltaTime );
			LeftStickX.UpdateWithValue( lx, tick, deltaTime );
			LeftStickY.UpdateWithValue( ly, tick, deltaTime );
			RightStickX.UpdateWithValue( rx, tick, deltaTime );
			RightStickY.UpdateWithValue( ry, tick, deltaTime );
			changed |= LeftStick.HasChanged || RightStick.HasChanged;

			float dx = DPadRight.Value - DPadLeft.Value;
			float dy = DPadUp.Value - DPadDown.Value;
			DPad.UpdateWithAxes( dx, dy, tick, deltaTime );
			if (dx != 0.0f || dy != 0.0f)
			{
				Direction.UpdateWithAxes( dx, dy, tick, deltaTime );
			}
			else
			{
				Direction.UpdateWithAxes( lx, ly, tick, deltaTime );
			}

			if (changed) LastChangeTick = tick;
		}
	}
}
