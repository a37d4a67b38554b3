// Replacement for InControl's TwoAxisInputControl: a stick-like X/Y pair with its four directions as controls.
using UnityEngine;

namespace InControl
{
	public class TwoAxisInputControl
	{
		public OneAxisInputControl Left { get; private set; }
		public OneAxisInputControl Right { get; private set; }
		public OneAxisInputControl Up { get; private set; }
		public OneAxisInputControl Down { get; private set; }

		// The whole vector's state: pressed when its length passes the threshold.
		readonly OneAxisInputControl length = new OneAxisInputControl();
		float stateThreshold;

		public float X { get; private set; }
		public float Y { get; private set; }

		public TwoAxisInputControl()
		{
			Left = new OneAxisInputControl();
			Right = new OneAxisInputControl();
			Up = new OneAxisInputControl();
			Down = new OneAxisInputControl();
		}

		/// <summary>Also sets the threshold of the four directions.</summary>
		public float StateThreshold
		{
			get { return stateThreshold; }
			set
			{
				stateThreshold = value;
				Left.StateThreshold = value;
				Right.StateThreshold = value;
				Up.StateThreshold = value;
				Down.StateThreshold = value;
				length.StateThreshold = value;
			}
		}

		public ulong UpdateTick { get { return length.UpdateTick; } }
		public Vector2 Value { get { return new Vector2( X, Y ); } }
		public Vector2 Vector { get { return Value; } }
		public bool IsPressed { get { return length.IsPressed; } }
		public bool WasPressed { get { return length.WasPressed; } }
		public bool WasReleased { get { return length.WasReleased; } }
		public bool HasChanged { get { return length.HasChanged; } }

		public void UpdateWithAxes( float x, float y, ulong tick, float deltaTime )
		{
			X = x;
			Y = y;
			Left.UpdateWithValue( Mathf.Max( 0.0f, -x ), tick, deltaTime );
			Right.UpdateWithValue( Mathf.Max( 0.0f, x ), tick, deltaTime );
			Up.UpdateWithValue( Mathf.Max( 0.0f, y ), tick, deltaTime );
			Down.UpdateWithValue( Mathf.Max( 0.0f, -y ), tick, deltaTime );
			length.UpdateWithValue( Mathf.Sqrt( x * x + y * y ), tick, deltaTime );
		}

		/// <summary>Takes another control's axes this tick, judged by this control's own thresholds.</summary>
		public void Filter( TwoAxisInputControl twoAxisInputControl, float deltaTime )
		{
			UpdateWithAxes( twoAxisInputControl.X, twoAxisInputControl.Y, InputManager.CurrentTick, deltaTime );
		}

		public static implicit operator Vector2( TwoAxisInputControl control )
		{
			return control.Value;
		}
	}
}
