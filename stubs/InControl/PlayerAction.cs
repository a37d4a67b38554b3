// Replacement for InControl's PlayerAction: a named action whose value comes from its key and gamepad bindings.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public class PlayerAction : OneAxisInputControl
	{
		public string Name { get; private set; }
		public PlayerActionSet Owner { get; private set; }

		/// <summary>When set, used instead of the set's ListenOptions.</summary>
		public BindingListenOptions ListenOptions = null;

		/// <summary>The kind of binding that gave the action its value last.</summary>
		public BindingSourceType LastInputType { get; private set; }

		readonly List<BindingSource> defaultBindings = new List<BindingSource>();
		readonly List<BindingSource> bindings = new List<BindingSource>();
		BindingSource replacing;

		public ReadOnlyCollection<BindingSource> Bindings { get; private set; }

		public PlayerAction( string name, PlayerActionSet owner )
		{
			Name = name;
			Owner = owner;
			Bindings = bindings.AsReadOnly();
			owner.AddPlayerAction( this );
		}

		public void AddDefaultBinding( Key key )
		{
			AddDefaultBinding( new KeyBindingSource( key ) );
		}

		public void AddDefaultBinding( InputControlType control )
		{
			AddDefaultBinding( new DeviceBindingSource( control ) );
		}

		public void AddDefaultBinding( BindingSource binding )
		{
			if (!defaultBindings.Contains( binding )) defaultBindings.Add( binding );
			AddBinding( binding );
		}

		public bool AddBinding( BindingSource binding )
		{
			if (binding == null || HasBinding( binding )) return false;
			binding.BoundTo = this;
			bindings.Add( binding );
			return true;
		}

		/// <summary>Removes at once, so later bindings move down a slot.</summary>
		public bool RemoveBinding( BindingSource binding )
		{
			int index = bindings.IndexOf( binding );
			if (index < 0) return false;
			bindings.RemoveAt( index );
			return true;
		}

		public bool HasBinding( BindingSource binding )
		{
			return bindings.Contains( binding );
		}

		public void ClearBindings()
		{
			bindings.Clear();
		}

		public void ResetBindings()
		{
			bindings.Clear();
			foreach (BindingSource binding in defaultBindings)
			{
				AddBinding( binding );
			}
		}

		public bool IsListeningForBinding
		{
			get { return Owner.ListeningAction == this; }
		}

		/// <summary>The next key or gamepad control pressed is added as a binding (one action of a set listens at a time).</summary>
		public void ListenForBinding()
		{
			ListenForBindingReplacing( null );
		}

		/// <summary>The next key or control pressed takes this binding's place.</summary>
		public void ListenForBindingReplacing( BindingSource binding )
		{
			replacing = binding;
			Owner.ListeningAction = this;
		}

		public void StopListeningForBinding()
		{
			if (IsListeningForBinding) Owner.ListeningAction = null;
		}

		internal void Update( ulong tick, float deltaTime, InputDevice device )
		{
			float value = 0.0f;
			foreach (BindingSource binding in bindings)
			{
				float v = binding.GetValue( device );
				if (Mathf.Abs( v ) > Mathf.Abs( value ))
				{
					value = v;
					LastInputType = binding.BindingSourceType;
				}
			}
			UpdateWithValue( value, tick, deltaTime );

			if (IsListeningForBinding) Listen();
		}

		// A key that went down or a gamepad control that crossed half way in this tick is the candidate.
		void Listen()
		{
			BindingSource found = null;
			for (var key = Key.Shift; key <= Key.Key9 && found == null; key++)
			{
				if (KeyInfo.WentDown( key )) found = new KeyBindingSource( key );
			}
			foreach (InputDevice device in InputManager.Devices)
			{
				if (found != null) break;
				InputControlType control = device.PressedControl();
				if (control != InputControlType.None) found = new DeviceBindingSource( control );
			}
			if (found == null) return;

			Owner.LastInputType = found.BindingSourceType;
			BindingListenOptions options = ListenOptions ?? Owner.ListenOptions;

			if (options.OnBindingFound != null && !options.OnBindingFound( this, found )) return;

			// Pressing what the slot already holds keeps it.
			if (found == replacing)
			{
				StopListeningForBinding();
				return;
			}
			if (HasBinding( found ))
			{
				Reject( options, found, BindingSourceRejectionType.DuplicateBindingOnAction );
				return;
			}
			if (!options.AllowDuplicateBindingsPerSet && Owner.HasBinding( found ))
			{
				Reject( options, found, BindingSourceRejectionType.DuplicateBindingOnActionSet );
				return;
			}

			found.BoundTo = this;
			int index = replacing == null ? -1 : bindings.IndexOf( replacing );
			if (index >= 0)
			{
				bindings[index] = found;
			}
			else
			{
				bindings.Add( found );
				while (options.MaxAllowedBindings > 0 && bindings.Count > options.MaxAllowedBindings)
				{
					bindings.RemoveAt( 0 );
				}
			}
			StopListeningForBinding();

			if (options.OnBindingAdded != null) options.OnBindingAdded( this, found );
		}

		// A rejected binding leaves the action listening.
		void Reject( BindingListenOptions options, BindingSource found, BindingSourceRejectionType reason )
		{
			if (options.OnBindingRejected != null) options.OnBindingRejected( this, found, reason );
		}
	}
}
