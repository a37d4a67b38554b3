// Replacement for InControl's BindingListenOptions: how listening for a new binding behaves, and its callbacks.
using System;

namespace InControl
{
	public enum BindingSourceRejectionType
	{
		None,
		DuplicateBindingOnAction,
		DuplicateBindingOnActionSet
	}


	public class BindingListenOptions
	{
		/// <summary>Kept for the game's settings; every device here is a known gamepad.</summary>
		public bool IncludeUnknownControllers = false;

		/// <summary>0 means no limit; past the limit the oldest binding goes.</summary>
		public uint MaxAllowedBindings = 0;

		public bool AllowDuplicateBindingsPerSet = false;

		/// <summary>Asked first; returning false discards the binding.</summary>
		public Func<PlayerAction, BindingSource, bool> OnBindingFound = null;
		public Action<PlayerAction, BindingSource> OnBindingAdded = null;
		public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected = null;
	}
}
