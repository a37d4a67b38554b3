// Replacement for InControl's InputManager: the attached devices, the active one, and the once-a-frame poll.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();
		static InputDevice activeDevice;

		static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
		static ulong currentTick;

		/// <summary>
		/// Hooks the poll into the host's frame. Host.Reset forgets its handlers, so every way in
		/// hooks again (taking the old one off first, so it is never there twice).
		/// </summary>
		static void Hook()
		{
			Host.BeforeUpdate -= Update;
			Host.BeforeUpdate += Update;
		}

		public static ReadOnlyCollection<InputDevice> Devices
		{
			get { Hook(); return readOnlyDevices; }
		}

		/// <summary>Counts the polls; edges are true only in the tick they happened in.</summary>
		public static ulong CurrentTick
		{
			get { return currentTick; }
		}

		/// <summary>The device that was used last (the first attached one until any is used), or InputDevice.Null.</summary>
		public static InputDevice ActiveDevice
		{
			get { Hook(); return activeDevice ?? InputDevice.Null; }
		}

		/// <summary>Plugs a gamepad in (host and tests).</summary>
		public static void AttachDevice( InputDevice inputDevice )
		{
			Hook();
			if (!devices.Contains( inputDevice )) devices.Add( inputDevice );
			if (activeDevice == null) activeDevice = inputDevice;
		}

		/// <summary>Unplugs a gamepad (host and tests).</summary>
		public static void DetachDevice( InputDevice inputDevice )
		{
			devices.Remove( inputDevice );
			if (activeDevice == inputDevice) activeDevice = devices.Count > 0 ? devices[0] : null;
		}

		/// <summary>For Host.Reset: no devices, no action sets, ticks from zero.</summary>
		internal static void Reset()
		{
			devices.Clear();
			actionSets.Clear();
			activeDevice = null;
			currentTick = 0;
		}

		internal static void AttachPlayerActionSet( PlayerActionSet playerActionSet )
		{
			Hook();
			if (!actionSets.Contains( playerActionSet )) actionSets.Add( playerActionSet );
		}

		internal static void DetachPlayerActionSet( PlayerActionSet playerActionSet )
		{
			actionSets.Remove( playerActionSet );
		}

		/// <summary>Runs before the scripts' Update each frame: devices first, then the action sets.</summary>
		static void Update()
		{
			currentTick++;
			float deltaTime = Time.unscaledDeltaTime;

			foreach (InputDevice device in devices.ToArray())
			{
				device.Update( currentTick, deltaTime );
				if (device.LastChangeTick == currentTick && (activeDevice == null || activeDevice.LastChangeTick < currentTick))
				{
					activeDevice = device;
				}
			}

			foreach (PlayerActionSet actionSet in actionSets.ToArray())
			{
				actionSet.Update( currentTick, deltaTime );
			}
		}
	}
}
