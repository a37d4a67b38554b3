using UnityEngine;

/// <summary>
/// A cop on foot: a Walker that, once alerted, runs at the player instead of away.
/// </summary>
public class WalkerCop : Walker
{
	protected override bool Chaser()
	{
		return true;
	}
}
