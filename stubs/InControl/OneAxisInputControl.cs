// Replacement for InControl's OneAxisInputControl and InputControl: one value with its state and per-tick edges.
using UnityEngine;

namespace InControl
{
	public class OneAxisInputControl
	{
		/// <summary>The value must be above this (in magnitude) for the control to count as pressed.</summary>
		public float StateThreshold = 0.0f;
		public float FirstRepeatDelay = 0.8f;
		public float RepeatDelay = 0.1f;

		float thisValue;
		float lastValue;
		bool thisState;
		bool lastState;
		bool repeated;
		float repeatTimer;
		ulong updateTick;

		public ulong UpdateTick { get { return updateTick; } }
		public float Value { get { return thisValue; } }
		public float LastValue { get { return lastValue; } }
		public bool State { get { return thisState; } }
		public bool LastState { get { return lastState; } }
		public bool IsPressed { get { return thisState; } }

		// Edges hold only during the tick they were updated in.
		bool Fresh { get { return updateTick == InputManager.CurrentTick; } }
		public bool WasPressed { get { return Fresh && thisState && !lastState; } }
		public bool WasReleased { get { return Fresh && !thisState && lastState; } }
		public bool HasChanged { get { return Fresh && thisValue != lastValue; } }

		/// <summary>True on the press, then after FirstRepeatDelay every RepeatDelay while held.</summary>
		public bool WasRepeated { get { return Fresh && repeated; } }

		/// <summary>
		/// The first update in a new tick moves the current value to the last one; a further update
		/// in the same tick only replaces the current value.
		/// </summary>
		public void UpdateWithValue( float value, ulong tick, float deltaTime )
		{
			bool newTick = tick != updateTick;
			if (newTick)
			{
				lastValue = thisValue;
				lastState = thisState;
				updateTick = tick;
			}

			thisValue = value;
			thisState = Mathf.Abs( value ) > StateThreshold;

			if (!thisState)
			{
				repeated = false;
			}
			else if (!lastState)
			{
				repeated = true;
				repeatTimer = FirstRepeatDelay;
			}
			else if (newTick)
			{
				repeatTimer -= deltaTime;
				repeated = repeatTimer <= 0.0f;
				if (repeated) repeatTimer = RepeatDelay;
			}
		}

		public static implicit operator bool( OneAxisInputControl control )
		{
			return control.IsPressed;
		}

		public static implicit operator float( OneAxisInputControl control )
		{
			return control.Value;
		}
	}


	/// <summary>A device's control, with the name the device gives it.</summary>
	public class InputControl : OneAxisInputControl
	{
		public InputControlType Target { get; private set; }
		public string Handle { get; private set; }

		public InputControl( string handle, InputControlType target )
		{
			Handle = handle;
			Target = target;
		}
	}
}
