// Replacement for InControl's BindingSource, KeyBindingSource and DeviceBindingSource: what an action is bound to.
namespace InControl
{
	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource,
		UnknownDeviceBindingSource
	}


	public abstract class BindingSource
	{
		/// <summary>The action holding this binding.</summary>
		public PlayerAction BoundTo { get; internal set; }

		public abstract string Name { get; }
		public abstract string DeviceName { get; }
		public abstract BindingSourceType BindingSourceType { get; }
		public abstract float GetValue( InputDevice inputDevice );
		public abstract bool Equals( BindingSource other );

		// Text form used by PlayerActionSet.Save and Load.
		internal abstract string Save();

		/// <summary>
		/// Reads the text form that Save writes: "Key:" or "Device:" followed by the enum member's
		/// name. Any other text, a name that does not parse, or None gives null. InControl's own
		/// binding sources save and load through a binary writer and reader instead.
		/// </summary>
		internal static BindingSource Load( string text )
		{
			string[] parts = text.Split( ':' );
			if (parts.Length != 2) return null;
			if (parts[0] == "Key")
			{
				Key key;
				if (System.Enum.TryParse( parts[1], out key ) && key != Key.None) return new KeyBindingSource( key );
			}
			else if (parts[0] == "Device")
			{
				InputControlType control;
				if (System.Enum.TryParse( parts[1], out control ) && control != InputControlType.None) return new DeviceBindingSource( control );
			}
			return null;
		}

		public bool GetState( InputDevice inputDevice )
		{
			return System.Math.Abs( GetValue( inputDevice ) ) > 0.0f;
		}

		public override bool Equals( object other )
		{
			return Equals( other as BindingSource );
		}

		public override int GetHashCode()
		{
			return Save().GetHashCode();
		}

		public static bool operator ==( BindingSource a, BindingSource b )
		{
			if (ReferenceEquals( a, b )) return true;
			if (ReferenceEquals( a, null ) || ReferenceEquals( b, null )) return false;
			return a.Equals( b );
		}

		public static bool operator !=( BindingSource a, BindingSource b )
		{
			return !(a == b);
		}
	}


	/// <summary>A keyboard key, read through UnityEngine.Input.</summary>
	public class KeyBindingSource : BindingSource
	{
		/// <summary>
		/// A single key with no modifiers. InControl's KeyBindingSource holds a key combination
		/// here, so modifier bindings cannot be made or loaded with this stub.
		/// </summary>
		public Key Control { get; private set; }

		public KeyBindingSource( Key control )
		{
			Control = control;
		}

		public override string Name { get { return KeyInfo.Name( Control ); } }
		public override string DeviceName { get { return "Keyboard"; } }
		public override BindingSourceType BindingSourceType { get { return BindingSourceType.KeyBindingSource; } }

		public override float GetValue( InputDevice inputDevice )
		{
			return KeyInfo.IsDown( Control ) ? 1.0f : 0.0f;
		}

		public override bool Equals( BindingSource other )
		{
			var key = other as KeyBindingSource;
			return !ReferenceEquals( key, null ) && key.Control == Control;
		}

		internal override string Save()
		{
			return "Key:" + Control;
		}
	}


	/// <summary>A control on the gamepad the action set reads.</summary>
	public class DeviceBindingSource : BindingSource
	{
		public InputControlType Control { get; private set; }

		public DeviceBindingSource( InputControlType control )
		{
			Control = control;
		}

		public override string Name { get { return InputDevice.HandleOf( Control ); } }

		public override string DeviceName
		{
			get
			{
				InputDevice device = BoundTo == null ? InputManager.ActiveDevice : BoundTo.Owner.ActiveDevice;
				return device == InputDevice.Null ? "Controller" : device.Name;
			}
		}

		public override BindingSourceType BindingSourceType { get { return BindingSourceType.DeviceBindingSource; } }

		public override float GetValue( InputDevice inputDevice )
		{
			return inputDevice == null ? 0.0f : inputDevice.GetValue( Control );
		}

		public override bool Equals( BindingSource other )
		{
			var device = other as DeviceBindingSource;
			return !ReferenceEquals( device, null ) && device.Control == Control;
		}

		internal override string Save()
		{
			return "Device:" + Control;
		}
	}
}
