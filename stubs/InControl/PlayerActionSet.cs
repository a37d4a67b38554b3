// Replacement for InControl's PlayerActionSet: a game's actions, updated each frame, with listening and Save/Load of bindings.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();
		readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

		public ReadOnlyCollection<PlayerAction> Actions { get; private set; }

		/// <summary>The gamepad the bindings read; null means InputManager.ActiveDevice.</summary>
		public InputDevice Device { get; set; }

		public BindingListenOptions ListenOptions = new BindingListenOptions();

		/// <summary>The kind of binding that was used last: a key, a gamepad control, or None.</summary>
		public BindingSourceType LastInputType { get; internal set; }

		internal PlayerAction ListeningAction;

		protected PlayerActionSet()
		{
			Actions = actions.AsReadOnly();
			InputManager.AttachPlayerActionSet( this );
		}

		protected PlayerAction CreatePlayerAction( string name )
		{
			return new PlayerAction( name, this );
		}

		internal void AddPlayerAction( PlayerAction action )
		{
			actions.Add( action );
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction( PlayerAction negativeAction, PlayerAction positiveAction, PlayerAction negativeYAction, PlayerAction positiveYAction )
		{
			var action = new PlayerTwoAxisAction( negativeAction, positiveAction, negativeYAction, positiveYAction );
			twoAxisActions.Add( action );
			return action;
		}

		internal InputDevice ActiveDevice
		{
			get { return Device ?? InputManager.ActiveDevice; }
		}

		internal bool HasBinding( BindingSource binding )
		{
			foreach (PlayerAction action in actions)
			{
				if (action.HasBinding( binding )) return true;
			}
			return false;
		}

		/// <summary>Stops updating the set; its values stay as they were.</summary>
		public void Destroy()
		{
			ListeningAction = null;
			InputManager.DetachPlayerActionSet( this );
		}

		/// <summary>Every action back to its default bindings.</summary>
		public void Reset()
		{
			foreach (PlayerAction action in actions)
			{
				action.ResetBindings();
			}
		}

		/// <summary>The bindings as text: a line per action, its name and bindings separated by tabs.</summary>
		public string Save()
		{
			var data = new StringBuilder();
			foreach (PlayerAction action in actions)
			{
				data.Append( action.Name );
				foreach (BindingSource binding in action.Bindings)
				{
					data.Append( '\t' ).Append( binding.Save() );
				}
				data.Append( '\n' );
			}
			return data.ToString();
		}

		/// <summary>Each action named in the data gets the bindings saved for it; others keep theirs.</summary>
		public void Load( string data )
		{
			if (string.IsNullOrEmpty( data )) return;
			foreach (string line in data.Split( '\n' ))
			{
				string[] parts = line.Split( '\t' );
				PlayerAction action = actions.Find( a => a.Name == parts[0] );
				if (action == null) continue;

				action.ClearBindings();
				for (int i = 1; i < parts.Length; i++)
				{
					action.AddBinding( BindingSource.Load( parts[i] ) );
				}
			}
		}

		internal void Update( ulong tick, float deltaTime )
		{
			InputDevice device = ActiveDevice;
			foreach (PlayerAction action in actions)
			{
				action.Update( tick, deltaTime, device );
				if (action.Value != 0.0f && action.LastValue == 0.0f)
				{
					LastInputType = action.LastInputType;
				}
			}
			foreach (PlayerTwoAxisAction action in twoAxisActions)
			{
				action.Update( tick, deltaTime );
			}
		}
	}
}
